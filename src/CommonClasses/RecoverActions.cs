namespace SelvoVan.CommonClasses
{
	/// <summary>
	/// What Windows does with a service that fails.
	/// </summary>
	public enum RecoverActions
	{
		Restart,
	}
}
