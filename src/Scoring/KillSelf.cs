using UnityEngine;

public class KillSelf : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 5f);
    }
}
