using System;
using System.Collections.Generic;

namespace AlnoZa.AppFx
{
    /// <summary>
    /// A program's fixed properties (its title, its plug-in types, tuning values), as text by name.
    /// </summary>
    public class AppProperties : Dictionary<string, string>
    {
        public object GetObject(string name)
        {
            string value;
            return TryGetValue(name, out value) ? value : null;
        }

        /// <summary>An instance of the type the property names ("Namespace.Type, Assembly"); null when it is missing or can't be made.</summary>
        public object GetCodeObject(string name)
        {
            Type type = ContainsKey(name) ? Type.GetType(this[name], false) : null;
            return type == null ? null : Activator.CreateInstance(type);
        }
    }

    /// <summary>What the main window's parts share: its properties.</summary>
    public class AppController
    {
        public readonly AppProperties PropMan;

        public AppController(AppProperties propMan)
        {
            PropMan = propMan;
        }
    }
}
