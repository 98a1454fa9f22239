/*
 * Integer reactive property whose value is clamped between a minimum and a maximum, where a
 * maximum of 0 means no upper limit.
 */
using UniRx;

public class ActorReactiveProperty : ReactiveProperty<int> {
    int _max;
    int _min;

    public ActorReactiveProperty(int _max, int _min = 0) {
        Max = _max;
        this._min = _min;
    }

    public int Max {
        get { return this._max; }
    
        set {
            if (value < 0) value = 0;
            this._max = value;
        }
    }

    public int Min {
        set
        {
            this._min = value;
        }
    }


    protected override void SetValue(int _value) {
        if (_value < this._min) {
            _value = this._min;
        }

        // With Max 100, 120 becomes 100; with Max 0, 120 stays 120.
        if (this._max == 0) {
            base.SetValue(_value);
        }
        else {
            int v = UnityEngine.Mathf.Clamp(_value, _min, Max);
            base.SetValue(v);
        }
    }
}
