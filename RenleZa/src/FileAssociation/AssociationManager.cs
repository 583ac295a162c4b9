using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FileAssociation
{
    /// <summary>
    /// This is a utility class that simplifies the process of
    /// checking for and setting file associations.  If you would
    /// like to integrate your program more closely with Windows,
    /// consider using the FileAssociationInfo and ProgramAssociationInfo
    /// classes (they are used in this class).
    /// </summary>
    public class AssociationManager
    {
        /// <summary>
        /// Checks a list of file extensions to see if they are associated with
        /// a specific program.
        /// </summary>
        /// <param name="progId">
        /// The ProgID to check the extensions for.  If you would like to look up
        /// this value, you can do a lookup in HKEY_CLASSES_ROOT\.extension
        /// </param>
        /// <param name="extensions">
        /// The list of extensions to check the association of such as ".jpg".
        /// A series of strings separated by commas are allowed.
        /// </param>
        /// <returns>
        /// Returns a list of extensions that do <b>not</b> exist
        /// or are <b>not</b> associated with the specified ProgID
        /// </returns>
        public string[] CheckAssociation(string progId, params string[] extensions)
        {
            // A missing extension counts as not associated. Unlike the single-extension overload,
            // exceptions from FileAssociationInfo are not caught here.
            List<string> returnValue = new List<string>();

            foreach (string extension in extensions)
            {
                FileAssociationInfo info = new FileAssociationInfo(extension);

                // String != is ordinal and case-sensitive, so a ProgID differing only in case is
                // reported as not associated.
                if (!info.Exists || info.ProgID != progId)
                    returnValue.Add(extension);
            }

            return returnValue.ToArray();
        }



        /// <summary>
        /// Any exception while reading the association is swallowed and reported as false.
        /// </summary>
        public bool CheckAssociation(string progId, string extension)
        {
            try
            {
                FileAssociationInfo info = new FileAssociationInfo(extension);
                if (info.Exists && info.ProgID == progId)
                    return true;
            }
            catch
            {
            }

            return false;
        }



        /// <summary>
        /// Associates a list of extensions with a specific ProgID.  Optionally
        /// you can also specify the a program path, so Windows will have the 
        /// proper path to use when someone clicks on a file.
        /// </summary>
        /// <param name="progId">
        /// The ProgID to use with the corresponding extension,
        /// example: giffile
        /// </param>
        /// <param name="executablePath">
        /// The path to the program that you want to execute when the file is opened.
        /// If none is specified (null), then the default is the program that opened the
        /// file.  "%1" can be added after the string to specify that the filename should
        /// be the first argument.
        /// </param>
        /// <param name="extensions">
        /// A series of extension strings, for example ".gif", ".png", ".jpg"
        /// </param>
        public void Associate(string progId, string executablePath, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                FileAssociationInfo fileInfo = new FileAssociationInfo(extension);
                // A missing extension key is created pointing at progId. ProgID is then set
                // anyway, so an extension already linked to another program is taken over.
                if (!fileInfo.Exists)
                    fileInfo.Create(progId);

                fileInfo.ProgID = progId;
            }

            // The ProgID entry is created after the extensions point to it, and the open verb is
            // added on every call.
            ProgramAssociationInfo pgmInfo = new ProgramAssociationInfo(progId);
            if (!pgmInfo.Exists)
                pgmInfo.Create();

            ProgramVerb openVerb = new ProgramVerb("open", executablePath);
            pgmInfo.AddVerb(openVerb);
        }



        /// <summary>
        /// This is the same extension step, but it leaves the ProgID's own entry and verbs
        /// untouched.
        /// </summary>
        public void Associate(string progId, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                FileAssociationInfo fileInfo = new FileAssociationInfo(extension);
                if (!fileInfo.Exists)
                    fileInfo.Create(progId);

                fileInfo.ProgID = progId;
            }
        }
    }
}
