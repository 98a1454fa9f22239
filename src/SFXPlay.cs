/*
 * Spawns effect objects through LocalAssetMgr, then places, scales and sorts them against a target
 * object or a fixed position, and tracks them so they can be stopped later. Most Play methods
 * follow one path: load the effect, parent or position it, rescale its particles from stored base
 * values, optionally move its renderers to a UI sorting layer, register it with AddSfx, then
 * activate it. Tracking keys join the owner's instance ID with the effect name, and a second
 * dictionary keeps the owner ID per key, so Stop and StopAndUnload can clear every effect of one
 * owner. StopSfx halts particles and animations and passes the object to
 * LocalAssetMgr.RecycleEffect. Pause and ChangeSpeed work on the lists held by a
 * ParticleSystemList component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXPlay : Singleton<SFXPlay>
{
    /// <summary>
    /// Maps a tracking key to its effect object. AddSfx keys are the owner's instance ID followed
    /// by the effect name, e.g. ID -1204 and "Hit" give "-1204Hit". PlayInPos stores under the bare
    /// effect name instead.
    /// </summary>
    Dictionary<string, GameObject> sfxList = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds the owner ID for each AddSfx key, so owner-wide stops need not parse keys. PlayInPos
    /// entries have no row here, so Stop(GameObject) and StopAndUnload never match them.
    /// </summary>
    Dictionary<string, int> sfxOwnerList = new Dictionary<string, int>();

    /// <summary>
    /// A second effect of the same name on the same owner replaces the stored reference, and the
    /// earlier object can no longer be reached through Stop.
    /// </summary>
    private void AddSfx(GameObject _owner, string _sfxName, GameObject gBuf)
    {
        int ownerId = _owner.GetInstanceID();
        sfxList[ownerId + _sfxName] = gBuf;
        sfxOwnerList[ownerId + _sfxName] = ownerId;
    }

    /// <summary>
    /// Loads an effect and renames it to the requested name. When LocalAssetMgr returns null, a new
    /// empty GameObject is returned instead, so callers never get null. That object carries no
    /// ParticleSystemList, so the scale helpers leave its particles alone.
    /// </summary>
    GameObject CreateBuffEffectObject(string _name)
    {
        var gBuf = LocalAssetMgr.Instance.Load_Effect(_name);

        if (null == gBuf)
        {
            return new GameObject();
        }
        else
        {
            gBuf.name = _name;
            return gBuf;
        }
    }

    /// <summary>
    /// Same load-and-rename logic as CreateBuffEffectObject; every method here except the
    /// PlayBuffEffect overloads loads through this one.
    /// </summary>
    GameObject CreateEffectObject(string _name)
    {
        var gBuf = LocalAssetMgr.Instance.Load_Effect(_name);

        if (null == gBuf)
        {
            return new GameObject();
        }
        else
        {
            gBuf.name = _name;
            return gBuf;
        }
    }

    /// <summary>
    /// A zero offset makes this resolve to the Play overload that takes a Vector3 offset and a
    /// float scale.
    /// </summary>
    public GameObject Play(GameObject _obj, string _sfxName, float _scale = 1f, bool _modifyParent = true, bool _isUIEffect = false)
    {
        return Play(_obj, _sfxName, Vector3.zero, _scale, _modifyParent, _isUIEffect);
    }

    /// <summary>
    /// Places a UI effect at the target's position and rotation on the UI sorting layer. The base
    /// order is 2500 plus 1000 per unit of the window type's numeric value, e.g. a value of 2 gives
    /// 4500; any non-zero _sortingOrger overrides it. Only renderers listed in the effect's
    /// ParticleSystemList are sorted; an effect without that component keeps its renderers'
    /// existing order.
    /// </summary>
    public GameObject PlayUIEffect(GameObject _obj, string _sfxName, float _scale = 1f, bool _modifyParent = true, WindowType _winType = WindowType.Flag, int _sortingOrger = 0)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        // When parented, _scale is ignored and the local scale is reset to one. When unparented,
        // localScale acts as world scale and takes _scale.
        if (_modifyParent)
        { 
            gBuf.transform.SetParent(_obj.transform);
            gBuf.transform.localScale = Vector3.one;
        }
        else
        {
            gBuf.transform.localScale = Vector3.one * _scale;
        }

        // Particle size, speed and gravity follow the screen factor, while the transform keeps the
        // scale set above.
        ScaleEffectOnlyParticleSystem(gBuf, CatGame.Instance.ScreenScaleReciprocal);

        // Pose is copied after parenting because SetParent keeps the effect's previous world pose.
        gBuf.transform.position = _obj.transform.position;
        gBuf.transform.rotation = _obj.transform.rotation;
        const int uiBaseDepth = 2500;
        int relativeDepth =  uiBaseDepth + (int)_winType * 1000;
        

        if(_sortingOrger != 0)
        {
            relativeDepth = _sortingOrger;
        }
        Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
        ParticleSystemList particleSystemList = gBuf.GetComponent<ParticleSystemList>();
        if (particleSystemList != null && particleSystemList.rendererList != null)
        {
            for (int i = 0; i < particleSystemList.rendererList.Count; ++i)
            {
                Renderer rend = particleSystemList.rendererList[i];
                if (rend != null)
                {
                    rend.sortingLayerName = Layer.UILayerName;
                    rend.sortingOrder = relativeDepth;
                }
            }
        }
        AddSfx(_obj, _sfxName, gBuf);
        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// Attaches a buff effect with identity world rotation. When parented, the offset is in the
    /// target's local space and the scale is divided by the root parent's X scale, e.g. _scale 1
    /// under a root scaled 0.5 becomes 2. Scales of parents between the root and the target are not
    /// taken into account. When unparented, the offset is added to the target's world position and
    /// _scale is used as given.
    /// </summary>
    public GameObject PlayBuffEffect(GameObject _obj, string _sfxName, Vector3 _Offset, float _scale = 1f, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateBuffEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform trans = UGUITool.GetRootParent(_obj.transform);
            float scale = trans.localScale.x;
            _scale = _scale / scale;
            gBuf.transform.SetParent(_obj.transform);
            gBuf.transform.localPosition = Vector3.zero + _Offset;
            gBuf.transform.rotation = Quaternion.identity;
        }
        else
        {
            gBuf.transform.position = _obj.transform.position + _Offset;
            gBuf.transform.rotation = Quaternion.identity;
        }

        // The effect moves to the UI mask layer, but the sorting change goes to renderers
        // collected from the target, active ones only. The effect's own renderers are among them
        // only if it is parented and already active.
        if (_isUIEffect == true)
        {
            Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
            Renderer[] _renderers;
            _renderers = _obj.GetComponentsInChildren<Renderer>();
           
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingOrder = 1000;
                _renderers[i].sortingLayerName = "UI";
            }
        }

        // Scale is applied after parenting, so localScale is relative to the target.
        ScaleEffect(gBuf, _scale, _scale);

        AddSfx(_obj, _sfxName, gBuf);

        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// Works like the other PlayBuffEffect, but the caller gives the world rotation and there is no
    /// root-scale compensation, so _scale reaches ScaleEffect unchanged.
    /// </summary>
    public GameObject PlayBuffEffect(GameObject _obj, string _sfxName, Vector3 _Offset, Quaternion _rot, float _scale = 1f, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        GameObject gBuf = this.CreateBuffEffectObject(_sfxName);

        if (_modifyParent)
        {
            gBuf.transform.SetParent(_obj.transform);
            gBuf.transform.localPosition = Vector3.zero + _Offset;
            gBuf.transform.rotation = _rot;
        }
        else
        {
            gBuf.transform.position = _obj.transform.position + _Offset;
            gBuf.transform.rotation = _rot;
        }

        if (_isUIEffect == true)
        {
            Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
            Renderer[] _renderers;
            _renderers = _obj.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingOrder = 1000;
                _renderers[i].sortingLayerName = "UI";
            }
        }

        ScaleEffect(gBuf, _scale, _scale);
        AddSfx(_obj, _sfxName, gBuf);
        gBuf.SetActive(true);
        return gBuf;
    }

    /// <summary>
    /// Always parents to the target, with the offset in local space and the caller's world
    /// rotation. The root-scale division runs unconditionally, so a root X scale of zero gives an
    /// infinite scale.
    /// </summary>
    public GameObject Play(GameObject _obj, string _sfxName, Vector3 _Offset, Quaternion _rot, float _scale = 1f)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        Transform trans = UGUITool.GetRootParent(_obj.transform);
        float scale = trans.localScale.x;
        _scale = _scale / scale;

        gBuf.transform.SetParent(_obj.transform);
        gBuf.transform.localPosition = Vector3.zero + _Offset;
        gBuf.transform.rotation = _rot;
        ScaleEffect(gBuf, _scale, _scale);

        AddSfx(_obj, _sfxName, gBuf);

        gBuf.SetActive(true);

        return gBuf;
    }


    /// <summary>
    /// Places the effect like the Play overload with a float scale, but registers it under _actorGo
    /// rather than the object it sits on. Stop or StopAndUnload on the actor therefore also clears
    /// effects placed on a different object.
    /// </summary>
    public GameObject PlayOnActorGameObject(GameObject _actorGo, GameObject _obj, string _sfxName, Vector3 _Offset, float _scale = 1f, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform trans = UGUITool.GetRootParent(_obj.transform);
            float scale = trans.localScale.x;
            _scale = _scale / scale;
            gBuf.transform.SetParent(_obj.transform);
            ScaleEffect(gBuf, _scale, _scale);
        }
        else
        {
            ScaleEffect(gBuf, _scale, _scale);
        }
        // The offset is added in world space and does not rotate with the target.
        gBuf.transform.position = _obj.transform.position + _Offset;
        gBuf.transform.rotation = _obj.transform.rotation;

        if (_isUIEffect == true)
        {
            Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
            Renderer[] _renderers;
            // Here the sorting change reaches the effect's own renderers, inactive ones included.
            _renderers = gBuf.GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingLayerName = "UI";
                _renderers[i].sortingOrder = 1000;
            }
        }
        AddSfx(_actorGo, _sfxName, gBuf);

        gBuf.SetActive(true);

        return gBuf;
    }
    /// <summary>
    /// Main placement path. When parented, the scale is compensated for the root parent's X scale
    /// and applied after SetParent, so it is local to the target. When unparented, the scale is
    /// used as given. Either way, the world position is the target's plus _Offset and the rotation
    /// matches the target's.
    /// </summary>
    public GameObject Play(GameObject _obj, string _sfxName, Vector3 _Offset, float _scale = 1f, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform trans = UGUITool.GetRootParent(_obj.transform);
            float scale = trans.localScale.x;
            _scale = _scale / scale;
            gBuf.transform.SetParent(_obj.transform);
            ScaleEffect(gBuf, _scale, _scale);
        }
        else
        {
            ScaleEffect(gBuf, _scale, _scale);
        }
        gBuf.transform.position = _obj.transform.position + _Offset;
        gBuf.transform.rotation = _obj.transform.rotation;

        if (_isUIEffect == true)
        {
            Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
            Renderer[] _renderers;
            _renderers = gBuf.GetComponentsInChildren<Renderer>(true);
           
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingLayerName = "UI";
                _renderers[i].sortingOrder = 1000;
            }
        }
        AddSfx(_obj, _sfxName, gBuf);

        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// Takes a per-axis scale. ScaleEffect(Vector3) keeps Y at 1 and drives particle values from X
    /// alone. There is no root-scale compensation, and the UI sorting change covers the target's
    /// renderers, inactive included.
    /// </summary>
    public GameObject Play(GameObject _obj, string _sfxName, Vector3 _Offset, Vector3 _scale, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            gBuf.transform.SetParent(_obj.transform);
        }

        gBuf.transform.position = _obj.transform.position + _Offset;
        gBuf.transform.rotation = _obj.transform.rotation;

        if (_isUIEffect == true)
        {
            Layer.SetMaskLayer(gBuf, Layer.UILayer, true);
            Renderer[] _renderers;
            _renderers = _obj.GetComponentsInChildren<Renderer>(true);
          
           
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingLayerName = "UI";
                _renderers[i].sortingOrder = 1000;
            }
        }

        ScaleEffect(gBuf, _scale);
        AddSfx(_obj, _sfxName, gBuf);
        gBuf.SetActive(true);
        return gBuf;
    }

    /// <summary>
    /// Places an effect on the net message canvas of UIRootOverLay, with order 25000 on the
    /// LoadingLayer sorting layer. It is registered under the canvas's GameObject, so one Stop on
    /// that object clears every overlay effect at once.
    /// </summary>
    public GameObject PlayOverLayEffect(Vector3 _position, string _sfxName)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);
        gBuf.transform.SetParent(UIRootOverLay.Instance.netMessageCanvas.transform);
        gBuf.transform.position = _position;
        gBuf.transform.rotation = Quaternion.identity;
        gBuf.transform.localScale = Vector3.one;

        int sortOrder = 25000;
        Layer.SetMaskLayer(gBuf, Layer.LoadingLayer, true);
        Renderer[] renders = gBuf.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingLayerName = "LoadingLayer";
            renders[i].sortingOrder = sortOrder;
        }
        AddSfx(UIRootOverLay.Instance.netMessageCanvas.gameObject, _sfxName, gBuf);
        gBuf.SetActive(true);
        return gBuf;
    }

    /// <summary>
    /// Guide effects are not registered, so Stop cannot find them; the caller must keep the
    /// returned object and release it with StopSfx. With no parent, Z is fixed at 100; with one, Z
    /// is the parent's world Z. X and Y always come from _position in world space.
    /// </summary>
    public GameObject PlayGuideEffect(Transform _parent, Vector3 _position, string _sfxName)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;
        GameObject gBuf = this.CreateEffectObject(_sfxName);
        float deltaZ = 100;

        if (_parent != null)
        {
            gBuf.transform.SetParent(_parent);
            gBuf.transform.localPosition = Vector3.zero;
            deltaZ = _parent.position.z;
        }

        gBuf.transform.position = new Vector3(_position.x, _position.y, deltaZ);
        gBuf.transform.rotation = Quaternion.identity;
        gBuf.transform.localScale = Vector3.one;

        Layer.SetMaskLayer(gBuf, Layer.GameGuideLayer, true);
        // The effect must carry a ParticleSystemList, as its list is read without a null check.
        ParticleSystemList particleSystemList = gBuf.GetComponent<ParticleSystemList>();
        for (int i = 0; i < particleSystemList.particleSystemList.Count; ++i)
        {
            int sortOrder = 25000;
            ParticleSystem ps = particleSystemList.particleSystemList[i];
            if (ps.GetComponent<Renderer>() != null)
            {
                ps.GetComponent<Renderer>().sortingLayerName = Layer.GameGuideLayerName;
                ps.GetComponent<Renderer>().sortingOrder = sortOrder;
            }
        }

        gBuf.SetActive(true);
        return gBuf;
    }

    /// <summary>
    /// Moves the effect to the point WorldToUgui returns for the target's position, with Z replaced
    /// by UIRootTwoD's Z. The effect is not parented, so it stays in place if the target moves.
    /// </summary>
    public GameObject PlayWorldToUIEffect(GameObject _obj, string _sfxName, float _scale = 1f, bool _up = true)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        GameObject gBuf = this.CreateEffectObject(_sfxName);

        gBuf.transform.position = UI3DWidgetManager.WorldToUgui(_obj.transform.position, null);
        gBuf.transform.position = new Vector3(gBuf.transform.position.x, gBuf.transform.position.y, UIRootTwoD.Instance.transform.position.z);
        ScaleEffect(gBuf, _scale, _scale);
        AddSfx(_obj, _sfxName, gBuf);

        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// Returns EffectCtrl.stopTime when that component exists. Otherwise it returns the longest
    /// duration among all particle systems, inactive included, e.g. durations 1.5 and 3 give 3, or
    /// 0 when there are none.
    /// </summary>
    float GetEffectLength(GameObject _effect)
    {
        float result = 0f;

        EffectCtrl ctrl = _effect.GetComponent<EffectCtrl>();
        if (ctrl != null)
        {
            result = ctrl.stopTime;
        }
        else
        {
            ParticleSystem[] particleSystemList = _effect.GetComponentsInChildren<ParticleSystem>(true);

            foreach (var item in particleSystemList)
            {
                if (item.duration > result)
                    result = item.duration;
            }
        }
        return result;
    }

    /// <summary>
    /// Sets the transform to (_scale, _sacley, _scale) and rescales each listed particle system
    /// from the base values stored in ParticleSystemList, so repeated calls don't compound: a base
    /// start size of 0.4 with _scale 2 gives 0.8 every time. The size, speed and gravity lists are
    /// indexed in step with particleSystemList and must be at least as long. Particle values use
    /// _scale only, never _sacley.
    /// </summary>
    public void ScaleEffect(GameObject gfx, float _scale, float _sacley = 1f)
    {
        gfx.transform.localScale = new Vector3(_scale, _sacley, _scale);
        ParticleSystemList ParticleSystemList = gfx.GetComponent<ParticleSystemList>();
        if (ParticleSystemList != null)
        {
            int listCount = ParticleSystemList.particleSystemList.Count;

            for (int i = 0; i < listCount; ++i)
            {
                ParticleSystem ps = ParticleSystemList.particleSystemList[i];
                if (ps == null)
                {
                    continue;
                }
                float size = ParticleSystemList.particleSystemScaleList[i];
                float scalePermParticle = ParticleSystemList.particleSystemSpeedList[i];
                float scaleGravity = ParticleSystemList.particleGravityModifierList[i];
                ps.startSize = size * _scale;
                ps.startSpeed = scalePermParticle * _scale;
                ps.gravityModifier = scaleGravity * _scale;
            }
        }
    }
    
    /// <summary>
    /// Applies the same base-value scaling to particles but leaves the transform alone, so
    /// PlayUIEffect can set the transform scale separately.
    /// </summary>
    public void ScaleEffectOnlyParticleSystem(GameObject gfx, float _scale)
    {
        ParticleSystemList ParticleSystemList = gfx.GetComponent<ParticleSystemList>();
        if (ParticleSystemList != null)
        {
            int listCount = ParticleSystemList.particleSystemList.Count;

            for (int i = 0; i < listCount; ++i)
            {
                ParticleSystem ps = ParticleSystemList.particleSystemList[i];
                if (ps == null)
                {
                    continue;
                }
                float size = ParticleSystemList.particleSystemScaleList[i];
                float scalePermParticle = ParticleSystemList.particleSystemSpeedList[i];
                float scaleGravity = ParticleSystemList.particleGravityModifierList[i];
                ps.startSize = size * _scale;
                ps.startSpeed = scalePermParticle * _scale;
                ps.gravityModifier = scaleGravity * _scale;
            }
        }
    }

    /// <summary>
    /// The gravity modifier is the stored base value multiplied by the X scale.
    /// </summary>
    void ScaleEffect(GameObject gfx, Vector3 _scale)
    {
        // Y is fixed at 1 whatever _scale.y holds.
        gfx.transform.localScale = new Vector3(_scale.x, 1f, _scale.z);
        ParticleSystemList ParticleSystemList = gfx.GetComponent<ParticleSystemList>();
        if (ParticleSystemList != null)
        {
            int listCount = ParticleSystemList.particleSystemList.Count;
            for (int i = 0; i < listCount; ++i)
            {
                ParticleSystem ps = ParticleSystemList.particleSystemList[i];
                if (ps == null)
                {
                    continue;
                }
                float size = ParticleSystemList.particleSystemScaleList[i];
                float scalePermParticle = ParticleSystemList.particleSystemSpeedList[i];
                ps.startSize = size * _scale.x;
                ps.startSpeed = scalePermParticle * _scale.x;
                ps.gravityModifier = ParticleSystemList.particleGravityModifierList[i] * _scale.x;
            }
        }
    }

    /// <summary>
    /// Shortcut with identity rotation.
    /// </summary>
    public GameObject PlayInPos(Vector3 _pos, string _sfxName, float _scale = 1f)
    {
        return PlayInPos(_pos, Quaternion.identity, _sfxName, _scale);
    }
    /// <summary>
    /// Plays an effect at a world position with no owner. It is stored under the bare effect name,
    /// so a later play of the same name replaces the reference, and only IsShow and ShowEffect
    /// reach it. Only the empty string is rejected; a null name goes on to CreateEffectObject.
    /// </summary>
    public GameObject PlayInPos(Vector3 _pos, Quaternion _qua, string _sfxName, float _scale = 1f)
    {
        if (string.Empty == _sfxName)
        {
            return null;
        }
        GameObject gBuf = this.CreateEffectObject(_sfxName);

        gBuf.transform.position = _pos;
        gBuf.transform.rotation = _qua;
        ScaleEffect(gBuf, _scale, _scale);

        sfxList[_sfxName] = gBuf;

        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// Same as the float overload but with no scaling, so particles keep the size values the loaded
    /// object has.
    /// </summary>
    public GameObject PlayInPos(Vector3 _pos, Quaternion _qua, string _sfxName, bool _isPlayHitAudio)
    {
        if (string.Empty == _sfxName)
        {
            return null;
        }

        GameObject gBuf = this.CreateEffectObject(_sfxName);

        gBuf.transform.position = _pos;
        gBuf.transform.rotation = _qua;

        sfxList[_sfxName] = gBuf;
        gBuf.SetActive(true);

        return gBuf;
    }

    /// <summary>
    /// True while a key is tracked, whether or not its object is active. It sees PlayInPos names
    /// and AddSfx keys alike.
    /// </summary>
    public bool IsShow(string buffKey)
    {
        return sfxList.ContainsKey(buffKey);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key. Reparents with the world pose kept, then
    /// replaces the local position with SetX(offsetValue) applied to it.
    /// </summary>
    public void ShowEffect(string buffKey, bool isShow, GameObject followGo, float offsetValue)
    {
        sfxList[buffKey].SetActive(isShow);
        sfxList[buffKey].transform.SetParent(followGo.transform);
        sfxList[buffKey].transform.localPosition = sfxList[buffKey].transform.localPosition.SetX(offsetValue);
    }

    /// <summary>
    /// Stops one effect found by owner ID plus name. If the stored object has been destroyed,
    /// Unity's null comparison is true, and the method returns with both entries left in place.
    /// </summary>
    public void Stop(GameObject _obj, string _gfxName)
    {
        if (!sfxList.ContainsKey(_obj.GetInstanceID() + _gfxName))
        {
            return;
        }

        GameObject gBuf = sfxList[_obj.GetInstanceID() + _gfxName];

        if (gBuf == null)
        {
            return;
        }

        StopSfx(gBuf);
        sfxList.Remove(_obj.GetInstanceID() + _gfxName);
        sfxOwnerList.Remove(_obj.GetInstanceID() + _gfxName);
    }

    /// <summary>
    /// Matching uses the owner ID recorded when each effect was played. Keys are collected first
    /// because a dictionary can't be changed while it is being enumerated.
    /// </summary>
    public void Stop(GameObject _obj)
    {
        int ownerId = _obj.GetInstanceID();
        List<string> deleteKeyList = new List<string>();
        foreach (var item in sfxList)
        {
            int entryOwnerId;
            if(sfxOwnerList.TryGetValue(item.Key, out entryOwnerId) && entryOwnerId == ownerId)
            {
                deleteKeyList.Add(item.Key);
                // Destroyed entries skip StopSfx, but their keys are still removed below.
                if (item.Value != null)
                    StopSfx(item.Value);
            }
        }
        for (int i = 0; i < deleteKeyList.Count; i++)
        {
            sfxList.Remove(deleteKeyList[i]);
            sfxOwnerList.Remove(deleteKeyList[i]);
        }
    }
    /// <summary>
    /// 停止并释放特殊光效，默认的光效不用这个接口.
    /// </summary>
    public void StopAndUnload(GameObject _obj)
    {
        int ownerId = _obj.GetInstanceID();
        List<string> deleteKeyList = new List<string>();
        foreach (var item in sfxList)
        {
            int entryOwnerId;
            if (sfxOwnerList.TryGetValue(item.Key, out entryOwnerId) && entryOwnerId == ownerId)
            {
                deleteKeyList.Add(item.Key);
                if (item.Value != null)
                {
                    StopSfx(item.Value);
                    // StopSfx has already passed the object to RecycleEffect by the time
                    // UnloadEffect runs on it.
                    LocalAssetMgr.Instance.UnloadEffect(item.Value);
                }
            }
        }
        for (int i = 0; i < deleteKeyList.Count; i++)
        {
            sfxList.Remove(deleteKeyList[i]);
            sfxOwnerList.Remove(deleteKeyList[i]);
        }
    }

    /// <summary>
    /// Halts an effect's particle systems and animations, then passes it to
    /// LocalAssetMgr.RecycleEffect. With a ParticleSystemList, only its cached lists are used.
    /// Without one, components are searched on all children, inactive included. SFX components are
    /// reset with ResetOriginal.
    /// </summary>
    public void StopSfx(GameObject gfx)
    {
        if (gfx == null)
            return;

        ParticleSystemList particleList = gfx.GetComponent<ParticleSystemList>();
        if (particleList != null)
        {
            for(int i = 0; i < particleList.particleSystemList.Count; ++i)
            {
                ParticleSystem ps = particleList.particleSystemList[i];
                if (ps != null)
                {
                    // Stop and Clear also act on child systems. Emission is turned off as well,
                    // and it stays off until something turns it back on.
                    ps.Stop(true);
                    ps.Clear(true);
                    ps.enableEmission = false;
                }
            }

            // Animator entries here are used without a null check, unlike the particle systems.
            for(int i = 0; i < particleList.effectAnimator.Count; ++i)
            {
                Animator anim = particleList.effectAnimator[i];
                anim.speed = 0f;
            }

            for(int i = 0; i < particleList.effectAnimation.Count; ++i)
            {
                Animation anim = particleList.effectAnimation[i];
                anim.gameObject.SetActive(false);
                anim.Stop();
            }

            for(int i = 0; i < particleList.sfxList.Count; ++i)
            {
                particleList.sfxList[i].ResetOriginal();
            }
        }
        else
        {
            ParticleSystem[] pss = gfx.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem item in pss)
            {
                if (item != null)
                {
                    item.Stop(true);
                    item.Clear(true);
                    item.enableEmission = false;
                }
            }

            Animator[] anim = gfx.GetComponentsInChildren<Animator>(true);
            foreach (Animator item in anim)
            {
                if (item != null)
                    item.speed = 0f;
            }

            Animation[] animation = gfx.GetComponentsInChildren<Animation>(true);
            foreach (Animation item in animation)
            {
                if (item != null)
                    item.Stop();
            }

            SFX[] sfxCmp = gfx.GetComponentsInChildren<SFX>(true);
            if (sfxCmp != null)
            {
                for (int i = 0; i < sfxCmp.Length; ++i)
                    sfxCmp[i].ResetOriginal();
            }
        }

        LocalAssetMgr.Instance.RecycleEffect(gfx);
    }

    /// <summary>
    /// Pauses or resumes the systems and animations listed in the effect's ParticleSystemList,
    /// which must be present. Pause(false) and Play(false) act on each listed system alone, not its
    /// children. Resuming sets animator and animation speeds back to 1, which discards any speed
    /// set by ChangeSpeed; particle playback speed is left as it was.
    /// </summary>
    public void Pause(GameObject _gfx, bool pause = true)
    {
        if (_gfx == null)
            return;

        ParticleSystemList particleList = _gfx.GetComponent<ParticleSystemList>();
        if (pause == true)
        {
            for(int i = 0; i < particleList.particleSystemList.Count; ++i)
            {
                ParticleSystem ps = particleList.particleSystemList[i];
                if (ps != null)
                {
                    ps.Pause(false);
                }
            }

            for(int i = 0; i < particleList.effectAnimator.Count; ++i)
            {
                Animator anim = particleList.effectAnimator[i];
                anim.speed = 0f;
            }

            for(int i = 0; i < particleList.effectAnimation.Count; ++i)
            {
                Animation anim = particleList.effectAnimation[i];
                Unity.GetPlayingAnimation(anim).speed = 0f;
            }
        }
        else
        {
            for(int i = 0; i < particleList.particleSystemList.Count; ++i)
            {
                ParticleSystem ps = particleList.particleSystemList[i];
                if (ps != null)
                {
                    ps.Play(false);
                }
            }

            for(int i = 0; i < particleList.effectAnimator.Count; ++i)
            {
                Animator anim = particleList.effectAnimator[i];
                anim.speed = 1f;
            }

            for(int i = 0; i < particleList.effectAnimation.Count; ++i)
            {
                Animation anim = particleList.effectAnimation[i];
                Unity.GetPlayingAnimation(anim).speed = 1f;
            }
        }
    }

    /// <summary>
    /// Sets one speed on every listed particle system, animator and playing animation; the effect
    /// must carry a ParticleSystemList. A speed of 0 freezes animators the same way Pause does.
    /// </summary>
    public void ChangeSpeed(GameObject _gfx, float _speed)
    {
        if (_gfx == null)
            return;

        ParticleSystemList particleList = _gfx.GetComponent<ParticleSystemList>();

        for(int i = 0; i < particleList.particleSystemList.Count; ++i)
        {
            ParticleSystem ps = particleList.particleSystemList[i];
            if (ps != null)
            {
                ps.playbackSpeed = _speed;
            }
        }

        for(int i = 0; i < particleList.effectAnimator.Count; ++i)
        {
            Animator anim = particleList.effectAnimator[i];
            anim.speed = _speed;
        }

        for(int i = 0; i < particleList.effectAnimation.Count; ++i)
        {
            Animation anim = particleList.effectAnimation[i];
            Unity.GetPlayingAnimation(anim).speed = _speed;
        }
    }
}
