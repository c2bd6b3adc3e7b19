/*
 * Keeps a tiled background under the player car by snapping it to the h-by-v grid cell that holds
 * the car. This happens only while the game runs and the car is moving.
 */
using UnityEngine;

public class GameBg : MonoBehaviour
{
    [HideInInspector] public float h = 15.7f;
    [HideInInspector] public float v = 23.3f;

    [HideInInspector] public Car car { get { return Singleton<RacingManager>.Instance.PlayerCar; } }

    void Update()
    {
        if (Singleton<GameManager>.Instance.IsStarted)
        {
            if (car.CarRigidbody2D.velocity.magnitude > 0)
            {
                var pos_x = this.car.transform.position.x;
                var pos_y = this.car.transform.position.y;

                // Casting to int truncates toward zero: a car x of 40 with h 15.7 gives 2, so the
                // background x becomes 31.4.
                transform.position = new Vector3((int)(pos_x / h) * h, transform.position.y, transform.position.z);
                transform.position = new Vector3(transform.position.x, (int)(pos_y / v) * v, transform.position.z);
            }
        }
    }
}
