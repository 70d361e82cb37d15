/*
 * An empty MonoBehaviour subclass of Base that inherits its shared manager accessors.
 */
using UnityEngine;

public class Manager : Base {
    void Start() {

    }

    void Update() {

    }
}
