using Bitverse.Unity.Gui;

/// <summary>
/// The GUI stages the screens show and hide: menu and tactics in the menu scene, game, settings
/// and replay in the match scene.
/// </summary>
public static class Stage
{
	public static BitStage menu;
	public static BitStage tactics;
	public static BitStage game;
	public static BitStage settings;
	public static BitStage replay;
}
