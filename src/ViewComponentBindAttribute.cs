/*
 * Attribute carrying a parent path and an absolute path string for a view component.
 */
using System;
public class ViewComponentBindAttribute : Attribute
{
    public string ParentPath;
    public string AbsolutePath;
    public ViewComponentBindAttribute() { }
    public ViewComponentBindAttribute(string absolutePath) { AbsolutePath = absolutePath; }
}
