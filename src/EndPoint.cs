/*
 * Spins the listed sprites each frame at rotateSpeed degrees per second and loads the Menu scene
 * when a collider whose root object is tagged Player enters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndPoint : MonoBehaviour
{
  public SpriteRenderer[] spinners;
  public float rotateSpeed = 100;

  void Update()
  {
    foreach (SpriteRenderer sprite in spinners)
    {
      sprite.transform.Rotate(Vector3.forward *  rotateSpeed * Time.deltaTime);
    }  
  }

  void OnTriggerEnter2D(Collider2D collider)
  {
    Debug.Log("test");
    // If player
    if (collider.transform.root.tag == "Player")
    {
      SceneManager.LoadScene("Menu");
    }
  }
}
