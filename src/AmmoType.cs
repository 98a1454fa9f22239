/// <summary>
/// The kind of bullet a projection hit shoots; each kind has its own pool.
/// </summary>
public enum AmmoType
{
    BulletNormal,
    BulletFastBullet,
    BulletCurveThrow,
    BulletFollow,
    Boomerang,
    BulletWaveFollow,
    BulletLaser,
    BulletMutil,  // 多发子弹，每发为普通或跟踪子弹
    AirTillery,  // 空中炮击，只播放发射特效
}
