/*
 * Holds pool references for three coin kinds and three crate kinds.
 */
using UnityEngine;

public class LevelObjectPooler : MonoBehaviour
{
    public ObjectPooler goldCoinOP;
    public ObjectPooler silverCoinOP;
    public ObjectPooler bronzeCoinOP;
	public ObjectPooler crate1OP;
    public ObjectPooler crate2OP;
    public ObjectPooler crate3OP;
}
