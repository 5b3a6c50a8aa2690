using System;
using System.Xml;

namespace mebatch
{
    /// <summary>
    /// Shared objects that every window and mglobal reach: the program's one mglobal, the
    /// settings reader and writer, and the language dictionary (empty unless a language file
    /// is loaded, so messages fall back to the defaults their callers pass).
    /// </summary>
    public class cglobal
    {
        public static mglobal mglobal = new mglobal();
        public static cxmlini cxmlini = new cxmlini();
        public static XmlDocument objDoc = new XmlDocument();
    }
}
