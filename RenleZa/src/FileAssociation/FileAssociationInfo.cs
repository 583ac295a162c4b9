using Microsoft.Win32;

namespace FileAssociation
{
    /// <summary>A file extension's entry under HKEY_CLASSES_ROOT, such as ".png", whose default value is its ProgID.</summary>
    public class FileAssociationInfo
    {
        private readonly string extension;

        public FileAssociationInfo(string extension)
        {
            this.extension = extension;
        }

        public bool Exists
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                    return key != null;
            }
        }

        public string ProgID
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                    return key == null ? null : key.GetValue("") as string;
            }
            set
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension, true))
                {
                    if (key == null) throw new RegistryException("Extension " + extension + " does not exist");
                    key.SetValue("", value);
                }
            }
        }

        public void Create(string progId)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(extension))
                key.SetValue("", progId);
        }
    }

    /// <summary>A program's entry under HKEY_CLASSES_ROOT, named by its ProgID, with its shell verbs.</summary>
    public class ProgramAssociationInfo
    {
        private readonly string progId;

        public ProgramAssociationInfo(string progId)
        {
            this.progId = progId;
        }

        public bool Exists
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId))
                    return key != null;
            }
        }

        public void Create()
        {
            Registry.ClassesRoot.CreateSubKey(progId).Close();
        }

        /// <summary>Writes ProgID\shell\verb\command, replacing a verb of the same name.</summary>
        public void AddVerb(ProgramVerb verb)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progId + "\\shell\\" + verb.Name + "\\command"))
                key.SetValue("", verb.Command ?? "");
        }
    }

    /// <summary>A shell verb such as "open" and the command line it runs.</summary>
    public class ProgramVerb
    {
        public string Name { get; private set; }
        public string Command { get; private set; }

        public ProgramVerb(string name, string command)
        {
            Name = name;
            Command = command;
        }
    }
}
