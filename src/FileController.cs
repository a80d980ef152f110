/*
 * An empty component that the main scene adds to CommonClasses.
 */
using UnityEngine;

public class FileController : MonoBehaviour {
}
