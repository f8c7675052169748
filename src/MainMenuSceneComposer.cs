using ScreenLib;

/// <summary>
/// Arranque de la escena MainMenu: muestra el menú principal y marca la escena como lista, para que
/// SceneLoader oculte la pantalla de carga.
/// </summary>
public class MainMenuSceneComposer : SceneComposer {
    protected override void OnSceneLoaded ()
    {
        ScreenManager.Push<MainMenu> ();
        SceneLoader.CurrentSceneIsReady = true;
    }
}
