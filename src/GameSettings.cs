/// <summary>
/// Build-wide feature switches.
/// </summary>
public class GameSettings {
	/// <summary>
	/// One shared instance; each switch has a public setter, so code can flip it while running.
	/// </summary>
	public static GameSettings Instance { get; } = new GameSettings();

	public bool ReviveEnabled { get; set; } = true;
	public bool NoAdsEnabled { get; set; } = false;
	public bool VipModeEnabled { get; set; } = false;
	public bool VipReminderEnabled { get; set; } = false;
}
