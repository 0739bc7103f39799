namespace WeldeMex.UI {
    public enum UIMenuType {
        NONE,
        Logo,
        SplashScreen,
        InitialPage,
        MainMenu,
        LocationSelection,
        TeamSelection,
        FighterSelection,
        PlayMatch,
        EndMatch,
        Settings,
        Moveset,
        Controllers,
        Loading
    }

    public enum UIMenuActionType {
        Home,
        Continue,
        Back,
        Pause,
        Resume,
        Settings,
        Moveset,
        Controllers
    }

    /// <summary>
    /// The actions a phone sends in the menus; on the wire each is the name in lower case with
    /// underscores (ChangeSetting is "change_setting").
    /// </summary>
    public enum ActionChoice {
        ChangePage,
        ChangeMode,
        ChangeTeam,
        PlayerReady,
        ChangeArena,
        ChangeFighter,
        ChangeSetting
    }
}
