/*
 * Holds the descriptive text, color, lock flag, license state and child and link lists of one
 * component node, with a constructor that sets starting values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace App.Components
{
    partial class ComponentNode
    {
        internal enum LicenseLevel { Valid, ValidNet, Expired, ExpiredNet, Installed, Damaged }

        internal string m_Name;
        internal string Title;
        internal string Path;
        internal string Author;
        internal string Version;
        internal string Notes;
        internal string Url;
        internal string Summary;
        internal DateTime Created;
        internal string LicenseText;
        internal Color BackColor;
        internal string Category;
        internal string Tag;
        internal string Icon;
        internal string Label;
        internal string Hint;
        internal bool IsLocked;
        internal LicenseLevel Level;
        internal List<ComponentNode> Children;
        internal List<ComponentNode> Links;
        internal ComponentNode()
        {
            this.LicenseText = miroTor.Properties.Resources.LicText_Unlimited;
            this.BackColor = Color.Transparent; 
            // The default of an enum is its zero value, here the first member, so every new node
            // starts as Valid.
            this.Level = default(LicenseLevel);
            this.IsLocked = false;
            // Both lists start empty rather than null, so callers can add to them at once.
            this.Children = new List<ComponentNode>();
            this.Links = new List<ComponentNode>();
        }
    }
}
