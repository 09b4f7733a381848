/*
 * Marks a reward row with its config so the claim handler can find it.
 */
using UnityEngine;

public class ArmyBossHurtAwardData : MonoBehaviour
{
    public string id;
    public ArmyBossHurtAwardConfig cfg;
}
