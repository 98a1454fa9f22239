/*
 * Small shared helpers: a generic swap, a HideFlags constant, an assert whose calls exist only in
 * EX_DEBUG builds, and a material-table key that compares shader and texture by reference.
 */
using System;
using UnityEngine;

public struct exUtility
{
    // 交换左右两边参数
    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }
}

class exReleaseFlags {  // Workaround HideFlags restiriction to mono scripts.
    /// <summary>
    /// HideFlags is a flags enum, so the sum 8+4+1 forms a single combined bit mask of 13.
    /// </summary>
    public const HideFlags hideAndDontSave = (HideFlags)(8+4+1);
    public const HideFlags notEditable = HideFlags.NotEditable;
}

public static class exDebug
{
    /// <summary>
    /// Without EX_DEBUG defined, the compiler removes each call together with its argument
    /// expressions; a failing test only logs and never throws.
    /// </summary>
    [System.Diagnostics.Conditional("EX_DEBUG")]
    public static void Assert(bool _test, string _msg = "", bool _logError = true, UnityEngine.Object _context = null)
    {
        if (!_test)
        {
            if (_logError)
            {
                CatDebugger.LogError("Assert Failed! " + _msg, _context);
            }
            else
            {
                CatDebugger.LogWarning("Assert Failed! " + _msg, _context);
            }
        }
    }

}

public struct MaterialTableKey {
    public Shader shader;
    public Texture texture;

    public MaterialTableKey(Shader _shader, Texture _texture) {
        shader = _shader;
        texture = _texture;
    }
    /// <summary>
    /// Keys a material by its shader and mainTexture, so materials that share both map to the same
    /// key.
    /// </summary>
    public MaterialTableKey(Material _material)
        : this(_material.shader, _material.mainTexture) {
    }
    /// <summary>
    /// Equality is by reference identity, so two distinct assets with equal content are separate
    /// keys.
    /// </summary>
    public class Comparer : System.Collections.Generic.IEqualityComparer<MaterialTableKey> {
        static Comparer instance_;
        public static Comparer instance {
            get {
                if (instance_ == null) {
                    instance_ = new Comparer();
                }
                return instance_;
            }
        }
        public bool Equals(MaterialTableKey _lhs, MaterialTableKey _rhs) {
            return (object.ReferenceEquals(_lhs.shader, _rhs.shader) && object.ReferenceEquals(_lhs.texture, _rhs.texture));
        }

        /// <summary>
        /// Equal keys hold the same two objects and so hash alike. A null shader or texture
        /// contributes 0, and because != null uses Unity's overloaded equality, a destroyed object
        /// also contributes 0. The texture hash is multiplied by 1313 before the XOR.
        /// </summary>
        public int GetHashCode(MaterialTableKey _obj) {
            int hash1;
            if (_obj.shader != null) {
                hash1 = _obj.shader.GetHashCode();
            } else {
                hash1 = 0;
            }
            int hash2;
            if (_obj.texture != null) {
                hash2 = _obj.texture.GetHashCode() * 1313;
            } else {
                hash2 = 0;
            }
            return hash1 ^ hash2;
        }
    }
}
