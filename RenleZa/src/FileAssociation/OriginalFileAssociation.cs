using System;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FileAssociation
{
    /// <summary>
    /// This is an exception class tailored to scenarios dealing with Registry
    /// strangeness or null references.
    /// </summary>
    public class RegistryException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the RegistryException class.
        /// </summary>
        public RegistryException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryException class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public RegistryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryException class with a specified
        /// error message and a reference to the inner exception that is the cause of
        /// the RegistryException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the RegistryException.</param>
        public RegistryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The ProgramIcon class represents the structure of a DefaultIcon registry value.
    /// This class is just a way of abstracting a representation of a ProgramIcon in a
    /// user-friendly construct.
    /// </summary>
    public class ProgramIcon
    {
        /// <summary>
        /// Path may be null through the constructors. ToString and GetHashCode allow for that.
        /// </summary>
        private string path;
        private int index;

        /// <summary>
        /// The index of the Icon.  If there is only one Icon in the resource, then
        /// this should be zero.  If there are multiple Icons, this is the index
        /// of the icon, beginning with zero.
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }


        /// <summary>
        /// The path (absolute) to the file containing Icons.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="path">Full path of the executable containing the icon(s)</param>
        /// <param name="index">Index of the icon to use</param>
        public ProgramIcon(string path, int index)
        {
            this.path = path;
            this.index = index;
        }


        /// <summary>
        /// Constructor that takes only a path.  Index defaults to 0
        /// </summary>
        /// <param name="path">Full path of the executable containing the icon</param>
        public ProgramIcon(string path)
        {
            this.path = path;
            this.index = 0;
        }


        /// <summary>
        /// Default constructor.  Sets an empty path, and 0 to index
        /// </summary>
        public ProgramIcon()
        {
            this.path = string.Empty;
            this.index = 0;
        }


        /// <summary>
        /// Returns a string representation of this ProgramIcon object
        /// </summary>
        /// <returns>The string representation of the ProgramIcon</returns>
        public override string ToString()
        {
            // A null path prints the same as an empty one (",0" for index 0), although == treats
            // the two as different.
            if (null == path)
                return "," + index;
            return path + "," + index;
        }


        /// <summary>
        /// Parses the windows registry string of an Icon into a ProgramIcon object.
        /// Strings are of the form path,index
        /// </summary>
        /// <param name="regString">Registry string to be parsed</param>
        /// <returns>ProgramIcon object that represents the Icon registry value that was passed</returns>
        public static ProgramIcon Parse(string regString)
        {
            // An empty string gives an empty path and index 0. A null regString throws at
            // StartsWith.
            if (regString == string.Empty)
            {
                return new ProgramIcon("");
            }

            //get rid of the quotes
            if (
                regString.StartsWith("\"")
                && regString.EndsWith("\"")
                && regString.Length > 3)
            {
                // Quotes are stripped only when they wrap the whole string and it is longer than
                // 3. "\"x.exe\",1" ends in 1, so the quotes stay on the path.
                regString = regString.Substring(1, regString.Length - 2);
            }

            string path;
            int index = 0;

            // The split is at the first comma, and everything after it must parse as an int, or
            // int.Parse throws. Example: "shell32.dll,-3" gives path "shell32.dll" and index -3. A
            // path containing a comma is cut there.
            int i = regString.IndexOf(",");
            if (i == -1)
            {
                //if there isn't any icon index
                //this is a special case
                i = regString.Length;
            }
            else
            {
                index = int.Parse(regString.Substring(i + 1));
            }

            // With no comma, i is the full length, so the whole string is the path and the index
            // stays 0.
            path = regString.Substring(0, i);

            return new ProgramIcon(path, index);
        }

        /// <summary>Used to check for equality of instances of this class</summary>
        /// <param name="lv"></param>
        /// <param name="rv"></param>
        /// <returns></returns>
        public static bool operator ==(ProgramIcon lv, ProgramIcon rv)
        {
            //for null checking
            if (Object.ReferenceEquals(lv, null) && Object.ReferenceEquals(rv, null))
                return true;

            // ReferenceEquals is used so these checks do not call this operator again. The path
            // comparison below is ordinal, so "A.exe" and "a.exe" differ.
            if (Object.ReferenceEquals(lv, null) || Object.ReferenceEquals(rv, null))
                return false;

            if (lv.path == rv.path
                && lv.index == rv.index)
                return true;
            return false;
        }

        /// <summary>Used to check for inequality of instances of this class</summary>
        /// <param name="lv"></param>
        /// <param name="rv"></param>
        /// <returns></returns>
        public static bool operator !=(ProgramIcon lv, ProgramIcon rv)
        {
            return !(lv == rv);
        }

        /// <summary>In addition to overriding == and != there is the general Object.Equals methods</summary>
        /// <param name="obj">Object being tested for equality.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // `as` yields null for any other type, so Equals returns false for null and for
            // non-ProgramIcon objects.
            return this == obj as ProgramIcon;
        }

        /// <summary>
        /// Regardless of implementation of Equals, the GetHashCode method should also be
        /// implemented.  As long as it was implemented in a way that is consistent with
        /// Equals, you can't go wrong when you use this object with hashtables.
        /// </summary>
        /// <returns>A hashcode for this instance that is consistent with Equals</returns>
        public override int GetHashCode()
        {
            // This uses the same two fields as ==, so equal icons hash alike. A null path hashes
            // as 0.
            return (path == null ? 0 : path.GetHashCode()) ^ index;
        }

        /// <summary>
        /// This is a static instance of the ProgramIcon class that represents NO DEFAULT ICON
        /// </summary>
        public static readonly ProgramIcon None = new ProgramIcon();
    }
}
