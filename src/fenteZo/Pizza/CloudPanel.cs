/*
 * Shows a panel that starts hidden, plays its Show animation on request, and runs two
 * caller-supplied callbacks when ShowEnd and HideEnd are invoked; HideEnd also deactivates the
 * panel again.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{

  public class CloudPanel : SSingleton<CloudPanel>
  {
    public Animator animator;
    private System.Action showEnd;
    private System.Action hideEnd;

    private void Awake()
    {
      _instance = this;
      gameObject.SetActive(false);
    }

    public void Show(System.Action showEnd, System.Action hideEnd)
    {
      this.showEnd = showEnd;
      this.hideEnd = hideEnd;
      gameObject.SetActive(true);
      animator.Play("Show");
    }

    public void ShowEnd()
    {
      if (showEnd != null)
        showEnd();

      // Cleared after running, so a repeated ShowEnd call within one Show does nothing.
      showEnd = null;
    }

    public void HideEnd()
    {
      if (hideEnd != null)
        hideEnd();

      hideEnd = null;

      gameObject.SetActive(false);
    }
  }

}
