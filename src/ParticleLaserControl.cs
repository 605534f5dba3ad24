/*
 * Fits a laser effect to what it hits. Each physics step it raycasts forward from 1.5 units above
 * this object, up to 10 units, then uses the hit distance, or 10 when nothing is hit, to stretch
 * two particle renderers, move the end effects and resize the box collider.
 */
using UnityEngine;

public class ParticleLaserControl : MonoBehaviour {
    private const float DefaultLength = 10f;
    public ParticleSystem mainLaser;
    public ParticleSystem liuGuang;
    public ParticleSystem lightBall;
    public ParticleSystem thunder;
    public BoxCollider bCollider;

    /// <summary>
    /// These are cached in Init from Start, which must run before FixedUpdate uses them.
    /// </summary>
    private ParticleSystemRenderer psrMain;
    private ParticleSystemRenderer psrLiuGuang;
    // Use this for initialization
    void Start() {
        Init();
    }

    // Update is called once per frame
    void FixedUpdate() {
        UpdateLaserLength();
    }

    void Init() {
        psrMain = mainLaser.renderer as ParticleSystemRenderer;
        psrLiuGuang = liuGuang.renderer as ParticleSystemRenderer;
    }

    void UpdateLaserLength() {
        RaycastHit hit;
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        // The mask covers only layers 0 and 10; objects on other layers don't shorten the beam.
        if (Physics.Raycast(transform.position + new Vector3(0, 1.5f, 0), fwd, out hit, DefaultLength, 1 << LayerManager.DefaultLayer | 1 << LayerManager.MonsterLayer)) {
            ChangeLength(hit.distance);
        } else {
            ChangeLength(DefaultLength);
        }
    }

    void ChangeLength(float length) {
        // Lengths are negative, and the main laser is divided by 1.5: a length of 6 gives -4 here
        // and -6 for liuGuang.
        psrMain.lengthScale = -length / 1.5f;
        psrLiuGuang.lengthScale = -length;
        lightBall.transform.localPosition = new Vector3(0, 0, length);
        thunder.transform.localPosition = new Vector3(0, 0, length);
        // The collider is one unit longer than the visual length and centered at half of that. For
        // a hit at 6 it gets size z 7 and center z 3.5, spanning local z 0 to 7.
        length = length + 1;
        bCollider.size = new Vector3(1, 1.5f, length);
        bCollider.center = new Vector3(0, 1, length / 2);
    }

}
