using UnityEngine;

/// <summary>
/// A pool of level objects; LevelObjectPooler only holds references to these.
/// </summary>
public class ObjectPooler : MonoBehaviour
{

}
