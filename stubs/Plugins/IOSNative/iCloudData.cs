// Stand-in for the iOS Native plug-in's iCloudData: one key and its value from iCloud (the game takes it and reads none
// of it).
public class iCloudData
{
}
