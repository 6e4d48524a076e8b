/*
 * Base class for menu screens. It holds the MenuSystem reference, which is set through its
 * property, exposes the first active initially-selected object and a lazily found Animator, and
 * provides button handlers that open or close panels on the gui and popup layers. Two static
 * actions broadcast panel opening, with button animation settings, and closing. Both start as
 * empty lambdas, so they can be invoked before anything subscribes.
 */
using UnityEngine;
using System;
using System.Collections;


public class MenuPanel : MonoBehaviour
{
    /// <summary>
    /// InitiallySelected returns the first entry that is active in the hierarchy. It returns null
    /// when the array is null, empty or has no active entry.
    /// </summary>
    public GameObject[] initiallySelected;

    /// <summary>
    /// These three values are passed to OnOpenedEventForSound each time the panel opens.
    /// </summary>
    public int buttonAnimatonNumber = 3;
    public float buttonAnimatonDelay = 0.25f;
    public bool buttonAnimationFirst = true;

    private Animator animator;
    protected MenuSystem menuSystem;

    public static Action<int, float, bool> OnOpenedEventForSound = (a, b, c) => { };

    public static Action OnClosedEvent = () => { };

    #region Properties

    public GameObject InitiallySelected
    {
        get
        {
            if (initiallySelected == null || initiallySelected.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < initiallySelected.Length; ++i)
            {
                if (initiallySelected[i].activeInHierarchy)
                {
                    return initiallySelected[i];
                }
            }

            return null;

        }
    }
    /// <summary>
    /// The lookup result is cached. If no Animator is found, the search repeats on every access.
    /// </summary>
    public Animator Animator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>();
            }
            return animator;
        }
    }

    public MenuSystem MenuSystem
    {
        get { return menuSystem; }
        set { menuSystem = value; }
    }

    #endregion

    /// <summary>
    /// Does nothing while MainMenuGui.isshowad is set.
    /// </summary>
    public void ButtonOpenScreen(MenuPanel panel)
    {
        if (MainMenuGui.isshowad)
            return;
        // Matching uses Object.ToString, which is "name (Type)". The strings must match the
        // GameObject name exactly, or no event is logged. The store panel logs two
        // events.
        if (panel.ToString() == "Store Panel (StoreGui)")
        {
            Plugin_Miririo.Event("MainMenu", "Shopping");
        }
        if (panel.ToString() == "Character Select Panel (CharacterSelectGui)")
        {
            Plugin_Miririo.Event("PlayMenu", "Role");
            MainMenuGui.isdaily = false;
        }
        if (panel.ToString() == "Music Select Panel (MusicSelectGui)")
        {
            Plugin_Miririo.Event("PlayMenu", "Music");
        }
        if (panel.ToString() == "Main Menu Panel (MainMenuGui)")
        {
            Plugin_Miririo.Event("PlayMenu", "Menu");
        }
        if (panel.ToString() == "Store Panel (StoreGui)")
        {
            Plugin_Miririo.Event("PlayMenu", "Shop");
        }
        menuSystem.guiLayer.OpenPanel(panel);
    }

    /// <summary>
    /// Clears the character-purchase flag, logging its close event, and resets the background
    /// before closing the screen.
    /// </summary>
    public void ButtonCloseCurrentScreen()
    {
        if (CharacterSelectGui.isbuycharactering)
        {
            CharacterSelectGui.isbuycharactering = false;
            Plugin_Miririo.Event("Role", "Win_Close");
        }
        GameGuiController.Instance.SetBackground(true, 0.3f);
        menuSystem.guiLayer.CloseCurrent();
    }

    public void ButtonOpenPopup(MenuPanel panel)
    {
        menuSystem.popupLayer.OpenPanel(panel);
    }

    /// <summary>
    /// The results flag is checked on its own. When neither character flag is set, closing a
    /// results popup logs both the "Over" and the "ResultFailed" close events.
    /// </summary>
    public void ButtonCloseCurrentPopup()
    {

        if (ResultsGui.isresultgui)
        {
            ResultsGui.isresultgui = false;
            Plugin_Miririo.Event("Over", "Win_Close");
        }
        if (CharacterSelectGui.isbuycharactering)
        {
            CharacterSelectGui.isbuycharactering = false;
            Plugin_Miririo.Event("Role", "Win_Close");
        }
        else if (CharacterSelectGui.isgotoslotmachine)
        {
            CharacterSelectGui.isgotoslotmachine = false;
            Plugin_Miririo.Event("SlotMachine", "Win_Close");
        }
        else
        {
            Plugin_Miririo.Event("ResultFailed", "Win_Close");
        }
        menuSystem.popupLayer.CloseCurrent();
    }

    public void ButtonBackToPreviousScreen()
    {
        menuSystem.guiLayer.OpenPreviousPanel();
    }

    /// <summary>
    /// Overrides should call this base method so the open event fires, as MainMenuGui.OnOpened
    /// does.
    /// </summary>
    public virtual void OnOpened(Hashtable data)
    {
        OnOpenedEventForSound(buttonAnimatonNumber, buttonAnimatonDelay, buttonAnimationFirst);
    }

    /// <summary>
    /// Raises the shared static close event; MainMenuGui.OnHideMoreGames invokes it directly as
    /// well.
    /// </summary>
    public virtual void OnWillClose()
    {
        OnClosedEvent();
    }


}
