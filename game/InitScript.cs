/*
 * Applies the saved quality level, default 2, then loads scene 1.
 */
using UnityEngine;

[System.Serializable]
public class InitScript : MonoBehaviour
{
  public void Start()
  {
    QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("TextureLevel",2));
    Application.LoadLevel(1);
  }
}
