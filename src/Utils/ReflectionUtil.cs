/*
 * Offers reflection helpers that find and invoke public methods matched on the runtime types of
 * the arguments. It also creates instances by class name from the assembly of a given type, reads
 * embedded text resources, resolves type names across loaded assemblies, and reports whether the
 * OS is Windows. A method or class that cannot be found becomes a plain Exception whose message
 * names it.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DM2WebLib.Utils
{
    public class ReflectionUtil
    {
        public static bool IsWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }

        public static MethodInfo GetMethod(Type type, string methodName, params object[] args)
        {
            if (type == null || StringUtil.IsEmpty(methodName))
            {
                throw new Exception("Missing Type/MethodName");
            }

            // Parameter types come from each argument's runtime type, not its declared type; a
            // null argument throws on GetType.
            ArrayList types = new ArrayList();
            if (args != null && args.Length > 0)
            {
                foreach (object o in args)
                {
                    types.Add(o.GetType());
                }
            }
            // An empty types array selects the parameterless overload; only public methods are
            // searched.
            MethodInfo method = type.GetMethod(methodName, (Type[])types.ToArray(typeof(Type)));

            if (method == null)
            {
                throw new Exception(String.Format("Class {0} does not have a method named {1}", type.ToString(), methodName));
            }

            return method;
        }

        public static object InvokeMethod(object theObject, string methodName, object[] args)
        {
            ArrayList types = new ArrayList();
            if (args != null && args.Length > 0)
            {
                foreach (object o in args)
                {
                    types.Add(o.GetType());
                }
            }
            MethodInfo method = theObject.GetType().GetMethod(methodName, (Type[])types.ToArray(typeof(Type)));

            if (method == null)
            {
                throw new Exception(String.Format("Class {0} does not have a method named {1}", theObject.GetType().ToString(), methodName));
            }

            object o2;

            // Exceptions thrown by the target method arrive wrapped in TargetInvocationException.
            o2 = method.Invoke(theObject, BindingFlags.InvokeMethod, null, args, null);

            return o2;
        }

        public static object InvokeMethod(object theObject, string methodName)
        {
            return InvokeMethod(theObject, methodName, new object[0]);
        }

        public static object CreateClassInstance(string className, object[] args, Type type)
        {
            if (type == null)
            {
                // With no type given, className must live in this library's own assembly.
                type = typeof(ReflectionUtil);
            }

            object o = null;
            if (args == null)
            {
                // A null args array uses the public parameterless constructor; otherwise the
                // binder picks a public constructor that fits args.
                o = type.Assembly.CreateInstance(className);
            }
            else
            {
                o = type.Assembly.CreateInstance(className, false, BindingFlags.Public | BindingFlags.Instance | BindingFlags.CreateInstance, null, args, null, null);
            }

            // CreateInstance returns null for an unknown class name, and that becomes an Exception
            // naming the class and assembly.
            if (o == null)
            {
                throw new Exception(String.Format("Class {0} does not exists in assembly {1}", className, type.Assembly.FullName));
            }

            return o;
        }

        public static object CreateClassInstance(string className)
        {
            // The null argument binds to the (string, Type) overload, which ends in the
            // three-argument form with no args and this assembly.
            return CreateClassInstance(className, null);
        }

        public static object CreateClassInstance(string className, Type type)
        {
            return CreateClassInstance(className, null, type);
        }

        /// <summary>
        /// Return embedded resource from supplied file as a sting (text).
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <param name="type">Requesting type</param>
        /// <returns></returns>
        public static string GetFromResources(string resourceName, Type type)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
            {
                try
                {
                    // A missing resource gives a null stream, so the reader throws, and that is
                    // rethrown with the resource name attached.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Error retrieving from Resources. Tried '" + resourceName + "'\r\n" + e.ToString());
                }
            }
        }

        public static Type GetType(string typeName)
        {
            // A name without an assembly qualifier is found here only in the calling assembly or
            // the core library. The loop then checks every loaded assembly and returns the first
            // match, or null.
            Type type = Type.GetType(typeName);
            
            if (type != null)
            {
                return type;
            }

            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }
}
