// Stand-in for UnityEngine.AndroidJavaObject (Unity engine): the Java side of the ad, billing and promo
// services. Each construction and call is logged ("Java new com.x.Main(args)", "Java com.x.Main.method(args)")
// and kept in AndroidJavaObject.Calls. Call<bool> answers false, other Call<T> default(T); Java never calls back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Every logged line since boot, in order.
        public static List<string> Calls = new List<string>();

        private readonly string className;

        // Runner.Boot: forget the calls.
        private static void ResetForBoot()
        {
            Calls.Clear();
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Note("new " + className + "(" + Join(args) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Note(className + "." + methodName + "(" + Join(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(ReturnType);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(ReturnType);
        }

        private static void Note(string call)
        {
            Calls.Add("Java " + call);
            Debug.Log("Java " + call);
        }

        private static string Join(object[] args)
        {
            if (args == null)
            {
                return "";
            }
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i];
                parts[i] = a == null ? "null" : a is bool ? ((bool)a ? "true" : "false") : System.Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Join(", ", parts);
        }
    }
}
