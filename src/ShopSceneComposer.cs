using ScreenLib;

/// <summary>
/// Arranque de la escena Shop: muestra la pantalla de la tienda y marca la escena como lista, para
/// que SceneLoader oculte la pantalla de carga.
/// </summary>
public class ShopSceneComposer : SceneComposer {
    protected override void OnSceneLoaded ()
    {
        ScreenManager.Push<Shop> ();
        SceneLoader.CurrentSceneIsReady = true;
    }
}
