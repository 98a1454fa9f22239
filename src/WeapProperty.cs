/*
 * Holds one weapon property line: its display name looked up from the property type, a percentage
 * flag, the added value, an unlock flag and a level.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UniRx;

public struct WeapProperty
{
    public string name;
    public int ispercen;
    public int addValue;
    public bool isunlock;
    public int lv;
    public WeapProperty(ActorPropertyType _attribute, int _ispercen, int _addValue, bool _isunlock, int _lv)
    {
        // The name is resolved once, at construction, from the property type's reference data.
        name = RefProperties.GetRefData((int)_attribute).Name;
        ispercen = _ispercen;
        addValue = _addValue;
        isunlock = _isunlock;
        lv = _lv;

    }
}
