/*
 * The three overloads differ only in where the implementation bytes come from: a file path, a raw
 * byte array, or a resource embedded in this assembly. Each then instantiates the same type and
 * wraps it in BTLEManagerImpl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace BelraTro.loader
{
    /// <summary>
    /// Creates the manager from the bundled implementation assembly and the fixed type name
    /// BelraTro_IMPL.BTLEManager.
    /// </summary>
    class ReflectionLoader
    {
        public static BTLEManagerImpl create(string implementingDLLPath)
        {
            // Loads by the identity read from the file rather than by passing the path itself.
            var assembly = Assembly.Load(AssemblyName.GetAssemblyName(implementingDLLPath));
            // The created instance must implement GalleLio.IBTLEManager, otherwise the cast throws
            // InvalidCastException.
            return new BTLEManagerImpl((GalleLio.IBTLEManager)Activator.CreateInstance(assembly.GetType("BelraTro_IMPL.BTLEManager")));
        }
        public static BTLEManagerImpl create(byte[] dllData)
        {
            var assembly = Assembly.Load(dllData);
            return new BTLEManagerImpl((GalleLio.IBTLEManager)Activator.CreateInstance(assembly.GetType("BelraTro_IMPL.BTLEManager")));
        }
        /// <summary>
        /// BTLELoader.create uses this overload; the resource name here must match exactly, unlike
        /// the suffix match in AssemblyResolveEvent.
        /// </summary>
        public static BTLEManagerImpl create()
        {
            var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BelraTro.lib.BelraTro_IMPL.dll");
            MemoryStream memStream = new MemoryStream();
            // Copying into a MemoryStream produces the complete byte array that Assembly.Load
            // takes.
            resourceStream.CopyTo(memStream);
            var assembly = Assembly.Load(memStream.ToArray());
            memStream.Dispose();
            return new BTLEManagerImpl((GalleLio.IBTLEManager)Activator.CreateInstance(assembly.GetType("BelraTro_IMPL.BTLEManager")));
        }
    }
}
