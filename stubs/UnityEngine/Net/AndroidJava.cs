// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass (no JVM here): calls go by Java class name to the device stand-ins in stubs/Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["com.unity3d.player.UnityPlayer"] = typeof(AndroidDevice.UnityPlayer),
            ["com.tag.jaywifidemo.WifiAndroidPlugin"] = typeof(AndroidDevice.WifiAndroidPlugin),
            ["com.tag.wifi.WifiUnity"] = typeof(AndroidDevice.WifiUnity),
            ["com.tag.permissionsgetter.PermissionFetcher"] = typeof(AndroidDevice.PermissionFetcher),
        };
        readonly Type type;
        readonly object target;

        AndroidJavaObject(object target)
        {
            this.target = target;
            type = target.GetType();
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            if (!classes.TryGetValue(className, out type))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            if (!(this is AndroidJavaClass))
                target = Activator.CreateInstance(type, args);
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));
        /// <summary>
        /// Call and CallStatic both reach static and instance methods here; Unity's Call uses only
        /// instance methods and CallStatic only static ones.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));
        public T GetStatic<T>(string fieldName) => As<T>(type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));

        object Invoke(string name, object[] args)
        {
            // Overloads are picked by argument count alone here; Unity builds the Java signature
            // from the argument types.
            var m = type.GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new Exception("java.lang.NoSuchMethodError: no method " + name + " in " + type.Name);
            return m.Invoke(m.IsStatic ? null : target, args);
        }

        static T As<T>(object o) => o is T t ? t : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(o) : (T)o;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
