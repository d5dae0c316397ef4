/*
 * Target platform and Android store variant enums, each ending with a _Last member.
 */
namespace DRAVATRO.ApplicationSetting
{
    public enum Platform
    {
        Platform_Editor,
        Platform_iOS,
        Platform_AppleTV,
        Platform_Android,
        Platform_Arcade,
        Platform_WebGL,
        /// <summary>
        /// Platform_Last has value 6, the count of the members before it, as Type_Last's 4 does.
        /// </summary>
        Platform_Last
    }

    public enum PlatformType
    {
        Type_None,
        Type_Android_Google,
        Type_Android_Amazon,
        Type_Android_Samsung,
        Type_Last
    }
}
