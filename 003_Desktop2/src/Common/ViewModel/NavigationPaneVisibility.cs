/*
 * Display modes for the navigation pane; Minimized is first and therefore the default.
 */
namespace Desktop2.Common.ViewModel;

public enum NavigationPaneVisibility {
    Minimized, Normal, Off
}
