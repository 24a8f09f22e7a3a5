// Stand-in for UnityChan's SpringManager (the driver's spring bones): a behaviour that can be
// switched off; it moves no bones here.
namespace UnityChan
{
    public class SpringManager : UnityEngine.MonoBehaviour
    {
    }
}
