// Stand-in for the DOTween tweening plug-in: the game only imports its namespace, which another
// assembly can see only through a public type in it, so it holds the plug-in's main class, empty.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
