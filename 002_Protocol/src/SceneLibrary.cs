/*
 * Library scene controller. On Start it builds the maruneko, tamaneko, matoneko and actor views.
 * Through the scene callbacks it shows the background and default HUD, registers six popups and
 * opens the one named Root, then undoes the background and registrations on destroy.
 */
using UnityEngine;
using Extra.UI;

public class SceneLibrary : SceneMain
{
    #region Widgets

    [Header("MainView")]

    public LibraryViewMaruneko viewMaruneko = null;
    public LibraryViewTamaneko viewTamaneko = null;
    public LibraryViewMatoneko viewMatoneko = null;
    public LibraryViewActor viewActor = null;

    [Header("Popup")]

    public LibraryPopupRoot popupRoot = null;
    public LibraryPopupMaruneko popupMaruneko = null;
    public LibraryPopupTamaneko popupTamaneko = null;
    public LibraryPopupMatoneko popupMatoneko = null;
    public LibraryPopupActor popupActor = null;
    public LibraryPopupItem popupItem = null;

    #endregion

    #region MonoBehaviour functinos

    void Start()
    {
        // Create MainView.
        this.viewMaruneko.Create();
        // The tamaneko and matoneko views read player library records only here; their later
        // Refresh calls just re-sort.
        this.viewTamaneko.Create();
        this.viewMatoneko.Create();
        this.viewActor.Create();
    }

    void Update()
    {
    }

    #endregion

    #region Main functions

    public override void f_OnInitializeScene()
    {
        GeneralRoot.background.display = true;
        GeneralRoot.hud.DisplayDefault();

        // Registration comes before Root is opened, and f_OnDestroyScene unregisters the same six.
        GeneralRoot.popup.Register(this.popupRoot);
        GeneralRoot.popup.Register(this.popupMaruneko);
        GeneralRoot.popup.Register(this.popupTamaneko);
        GeneralRoot.popup.Register(this.popupMatoneko);
        GeneralRoot.popup.Register(this.popupActor);
        GeneralRoot.popup.Register(this.popupItem);

        GeneralRoot.popup.Root("Root");
    }

    public override void f_OnDestroyScene()
    {
        GeneralRoot.background.display = false;

        // Clear runs before the six Unregister calls, the reverse of setup, where registration
        // precedes opening Root.
        GeneralRoot.popup.Clear();

        GeneralRoot.popup.Unregister(this.popupRoot);
        GeneralRoot.popup.Unregister(this.popupMaruneko);
        GeneralRoot.popup.Unregister(this.popupTamaneko);
        GeneralRoot.popup.Unregister(this.popupMatoneko);
        GeneralRoot.popup.Unregister(this.popupActor);
        GeneralRoot.popup.Unregister(this.popupItem);
    }

    public override void f_OnStartScene()
    {
        this.Reload();
    }

    #endregion

    #region Private functions

    void Reload()
    {
    }

    #endregion
};
