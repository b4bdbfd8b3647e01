/*
 * Copies the progress of GlobalManager's aync object into the loading slider every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingController : PanelBase {
    public Slider slider;

    private void Start() {
    }

    private void Update() {
        slider.value = GlobalManager.Instance.aync.progress;
       
    }

}
