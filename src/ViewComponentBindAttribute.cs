using System;
public class ViewComponentBindAttribute : Attribute
{
    public string ParentPath;
    public string AbsolutePath;
}
