/*
 * Delegate taking no arguments and returning a bool result.
 */
namespace DRAVATRO.Cheats
{
    public delegate bool DrawCheats();
}
