// Stand-in for FingerGestures' TapGesture: a tap event (the game reads no data from it).
public class TapGesture
{
}
