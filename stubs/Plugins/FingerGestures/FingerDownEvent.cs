// Stand-in for FingerGestures' FingerDownEvent: a finger-down event (the game reads no data from it).
public class FingerDownEvent
{
}
