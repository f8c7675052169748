namespace ScreenLib
{
    /// <summary>
    /// Se lanza cuando la pantalla de carga ya cubre la escena y la carga puede empezar.
    /// </summary>
    public delegate void LoadingCanBeginDelegate();

    /// <summary>
    /// Pantalla de carga que SceneLoader muestra y oculta alrededor de cada carga de escena.
    /// </summary>
    public interface ILoadingScreen
    {
        event LoadingCanBeginDelegate m_OnLoadingCanBegin;

        void Show(bool show = true, bool skipAnim = false);

        void UpdateProgress(float progress);
    }
}
