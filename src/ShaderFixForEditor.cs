/*
 * Awake has an empty body, so this component does nothing at runtime.
 */
using UnityEngine;

public class ShaderFixForEditor : MonoBehaviour
{
    void Awake()
    {
    }
}
