/// <summary>
/// Four scene phases, ordered MAIN, QUIT_WAIT, QUIT, then END.
/// </summary>
public enum SCENE_STATE
{
    MAIN,
    QUIT_WAIT,
    QUIT,
    END,
}
