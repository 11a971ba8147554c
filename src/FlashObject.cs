/*
 * Turns the skinned mesh's material red whenever the component is enabled, sets it back to white
 * after 0.3 seconds, then disables itself so the next enable flashes again.
 */
using UnityEngine;
using System.Collections;

public class FlashObject : MonoBehaviour {
  Material mat;
  Color[] colors = new Color[]{Color.yellow, Color.red};
  float _flashSpeed = 0.1f;
  float _lengthOfTimeToFlash = 1;

  public void Awake() {
    mat = GetComponent<SkinnedMeshRenderer>().material; 
  }

  void Start () {
  
  }
  
  void OnEnable () {
    StartCoroutine(Flash(_lengthOfTimeToFlash, _flashSpeed));
  }

  IEnumerator Flash(float time, float intervalTime) {
    mat.color = Color.red;
    yield return new WaitForSeconds(0.3f);
    mat.color = Color.white;
    this.enabled = false;
  }
}
