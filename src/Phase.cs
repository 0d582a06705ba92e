// The game's phases, in the order UI events pass them to PhaseController.switchPhase(int).
public enum Phase
{
    PHASE_PLAN,
    PHASE_PLAY,
    PHASE_OBSERVE
}
