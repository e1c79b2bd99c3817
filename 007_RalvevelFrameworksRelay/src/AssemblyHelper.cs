using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// Loads exported functions of native libraries as delegates.
    /// </summary>
    public static class AssemblyHelper
    {
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        /// <summary>
        /// The folder of the program (where the libraries and templates lie).
        /// </summary>
        public static string GetDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// The user's documents folder for the program's files.
        /// </summary>
        public static string GetDirectoryDoc()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Builds a delegate type (unmanaged, stdcall) with the given return and parameter types.
        /// </summary>
        public static Type CreateDelegateType(Type returnType, params Type[] parameterTypes)
        {
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DynamicDelegates"), AssemblyBuilderAccess.Run);
            var module = assembly.DefineDynamicModule("DynamicDelegates");
            var type = module.DefineType("NativeDelegate" + Guid.NewGuid().ToString("N"), TypeAttributes.Sealed | TypeAttributes.Public, typeof(MulticastDelegate));
            type.SetCustomAttribute(new CustomAttributeBuilder(typeof(UnmanagedFunctionPointerAttribute).GetConstructor(new[] { typeof(CallingConvention) }), new object[] { CallingConvention.StdCall }));

            var constructor = type.DefineConstructor(MethodAttributes.RTSpecialName | MethodAttributes.HideBySig | MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(object), typeof(IntPtr) });
            constructor.SetImplementationFlags(MethodImplAttributes.Runtime | MethodImplAttributes.Managed);

            var invoke = type.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Virtual, returnType, parameterTypes);
            invoke.SetImplementationFlags(MethodImplAttributes.Runtime | MethodImplAttributes.Managed);

            return type.CreateType();
        }

        /// <summary>
        /// Loads the library and returns its exported function as a delegate of the given type.
        /// </summary>
        public static Delegate LoadFunction(string libraryPath, string functionName, Type delegateType)
        {
            IntPtr module = LoadLibrary(libraryPath);
            if (module == IntPtr.Zero)
                throw new DllNotFoundException(libraryPath);

            IntPtr function = GetProcAddress(module, functionName);
            if (function == IntPtr.Zero)
                throw new EntryPointNotFoundException(functionName);

            return Marshal.GetDelegateForFunctionPointer(function, delegateType);
        }
    }
}
