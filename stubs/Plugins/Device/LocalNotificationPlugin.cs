// Stand-in for the native local-notification plug-in: the application icon's badge.
public static class LocalNotificationPlugin
{
	/// <summary>The number on the application icon, as the delivered notifications left it.</summary>
	public static int BadgeNumber;

	public static void ClearBadge()
	{
		BadgeNumber = 0;
	}
}
