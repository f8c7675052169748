using UnityEngine;

namespace ScreenLib
{
    /// <summary>
    /// Se lanza al terminar la transición de apertura o de cierre de una pantalla.
    /// </summary>
    public delegate void OnTransitionEndDelegate(IScreen screen);

    /// <summary>
    /// Lo que ScreenManager y los scripts usan de una pantalla; AbstractScreen lo implementa.
    /// </summary>
    public interface IScreen
    {
        event OnTransitionEndDelegate m_OnTransitionEnd;

        bool IsOpenTransition { get; }

        void Enable();

        void Disable();

        void Open();

        void Close();

        void OnEnter();

        void OnExit();

        GameObject GetFirstSelectedControl();

        GameObject GetScreenGameObject();

        void OnBackPressed();
    }
}
