/*
 * Handles a footstep below 0.3 units of height. It emits sand and spawns a flat footprint tinted
 * with hintColor, which PlayerControl.DrawColor rewrites every frame. The footprint fades out and
 * is then destroyed, and a step sound plays.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

public class FootStep : MonoBehaviour {
    public SandControl sandControl;

    public GameObject FootPrint;
    public Transform footPrintParent;

    public Vector3 offset = new Vector3(0, 0.03f, 0);
    public float footPrintLifeTime = 2f;

    public Color hintColor = Color.white; 

    void OnFootStep() {
        if(transform.position.y > 0.3) return;

        sandControl.EmitWalkingSand();
        var rotation = transform.rotation.eulerAngles;
        // The -90 degree x rotation lays the print flat while keeping the foot's yaw and roll.
        GameObject footPrint = Instantiate(
            FootPrint,
            transform.position + offset,
            Quaternion.Euler(-90, rotation.y, rotation.z),
            footPrintParent
        );

        // Reading .material creates a per-footprint material instance, so the callback destroys it
        // together with the object when the fade ends.
        var material = footPrint.GetComponent<Renderer>().material;
        material.color = hintColor;
        material
            .DOFade(0, footPrintLifeTime)
            .OnComplete(() =>
            {
                Destroy(footPrint);
                Destroy(material);
            });

        SoundManager.PlaySound(ResourceCenter.i.step, GlobalConfig.i.footStepVolume, transform: transform, playSynced: true, forceReplay: true);
    }
}
