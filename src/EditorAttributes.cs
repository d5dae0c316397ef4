using System;

/// <summary>
/// Shows a string field as a choice among the names of an enum in the inspector.
/// </summary>
public class EnumAttribute : Attribute
{
    public readonly Type m_EnumType;

    public EnumAttribute(Type i_EnumType)
    {
        m_EnumType = i_EnumType;
    }
}

/// <summary>
/// Shows a string field as a choice among the files of a folder in the inspector.
/// </summary>
public class FileAttribute : Attribute
{
    public readonly string m_Folder;
    public readonly string m_Extension;
    public readonly bool m_WithoutExtension;
    public readonly string m_Separator;

    public FileAttribute(string i_Folder, string i_Extension, bool i_WithoutExtension, string i_Separator)
    {
        m_Folder = i_Folder;
        m_Extension = i_Extension;
        m_WithoutExtension = i_WithoutExtension;
        m_Separator = i_Separator;
    }
}
