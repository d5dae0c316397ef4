/*
 * Callback signature carrying a mission's name and description strings.
 */
namespace DRAVATRO.Missions
{
    public delegate void MissionCompleted(string i_Name, string i_Description);
}
