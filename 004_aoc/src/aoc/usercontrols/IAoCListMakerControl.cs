/*
 * Contract for list-maker controls: a script-generation event, a display name and the window size
 * they want.
 */
namespace listmaker.aoc.usercontrols
{
    public interface IAoCListMakerControl
    {
        event System.EventHandler<GenerateScriptEvent> GenerateScript;
        string DisplayedName { get; }
        double WindowHeight { get; }
        double WindowWidth { get; }
    }
}
