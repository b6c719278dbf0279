/*
 * Exposes a static ResourceManager and a settable CultureInfo through properties backed by two
 * static fields. ResourceManager returns its field as it stands, and the Culture setter stores
 * whatever value it is given.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace 非建筑物阴影剔除.Properties
{
    [CompilerGenerated, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        internal static ResourceManager ResourceManager
        {
            get
            {
                return Resources.resourceMan;
            }
        }
        internal static CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
    }
}
