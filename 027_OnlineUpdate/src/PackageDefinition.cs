/*
 * Holds one package's definition: display name, package key, device name, an optional
 * install-by-default flag and the uninstall job text. The copy constructor copies these five
 * values one by one.
 */
namespace OnlineUpdate
{
    public class PackageDefinition
    {
        public PackageDefinition()
        { 

        }

        public PackageDefinition(PackageDefinition copy)
        {
            Name = copy.Name;
            PackageName = copy.PackageName;
            DeviceName = copy.DeviceName;
            InstallDefault = copy.InstallDefault;
            Uninstall = copy.Uninstall;            
        }
        
        public string Name {
            get;
            internal set;
        }
        public string PackageName {
            get;
            internal set;
        }
        public string DeviceName {
            get;
            internal set;
        }
        /// <summary>
        /// Null counts like true when PackageManager builds the default selection.
        /// </summary>
        public bool? InstallDefault {
            get;
            internal set;
        }
        public string Uninstall {
            get;
            internal set;
        }
    }
}
