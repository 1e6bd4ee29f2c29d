// Stand-in for the editor attributes EasyButtons.Button and Homebrew.Foldout: markers with no effect outside the editor.
using System;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { }
}

namespace Homebrew
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FoldoutAttribute : Attribute
    {
        public string name;
        public bool foldEverything;

        public FoldoutAttribute(string name, bool foldEverything = false)
        {
            this.name = name;
            this.foldEverything = foldEverything;
        }
    }
}
