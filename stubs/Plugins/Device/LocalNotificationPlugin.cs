// Stand-in for the native local-notification plug-in: there is no icon badge to clear.
public static class LocalNotificationPlugin
{
	public static void ClearBadge()
	{
	}
}
