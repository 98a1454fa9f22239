// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java side here, so calls reach nothing and return defaults, except the current activity's sign-in and user center calls, which reach the account kit (AccountKit.cs), and its payments, which reach the store (Billing.cs).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (m_className == "currentActivity")
            {
                AccountKit.Call(methodName, args);
                Billing.Call(methodName, args);
            }
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (m_className == "currentActivity")
                return AccountKit.Ask<ReturnType>(methodName);
            return default(ReturnType);
        }

        // A Java object field reads as another empty object, so the calls made on it reach nothing too.
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(fieldName);
            return default(FieldType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
