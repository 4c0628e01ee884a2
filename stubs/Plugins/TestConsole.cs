// Stand-in for the Consolation TestConsole plug-in (an in-game log console): an empty MonoBehaviour.
using UnityEngine;

namespace Consolation
{
    public class TestConsole : MonoBehaviour
    {
    }
}
