/*
 * A singleton offering a bullet-creation method whose body is empty, so calling it does nothing.
 */
using UnityEngine;

public class BulletFactory : Singleton<BulletFactory> {
	public void CreateBullet(ActorInfo _caster,  HitData _hit_data)
	{
	}
}
