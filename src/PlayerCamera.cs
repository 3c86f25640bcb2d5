using UnityEngine;

// The manual camera: it follows the car _distance behind and _height above. No renderer here.
public class PlayerCamera : MonoBehaviour
{
    public static float _distance;
    public static float _height;
}
