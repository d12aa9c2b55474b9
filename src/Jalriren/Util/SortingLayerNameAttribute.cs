using System;

namespace Jalriren.Util
{
    /// <summary>
    /// Marks a string field as the name of a sorting layer, so that the editor offers the
    /// project's sorting layers for it. Only the editor reads it; the game uses the string as is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SortingLayerNameAttribute : Attribute
    {
        public readonly bool editorFlag;

        public SortingLayerNameAttribute(bool editorFlag)
        {
            this.editorFlag = editorFlag;
        }
    }
}
