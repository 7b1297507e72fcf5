// The game scene (GameScene, index 1): what Unity's scene file would hold, built in code from the game's own components.
partial class GameScene
{
	public static void Build()
	{
		var scene = new GameScene();
		scene.BuildSettlerLooks();
		scene.BuildWorld();
		scene.BuildGui();
	}
}
