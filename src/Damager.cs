/*
 * A breakable prop: its pieces stay kinematic until a player attack touches it, then burst apart,
 * drop gold and an orb, and play a hit sound.
 */
using UnityEngine;

public class Damager : MonoBehaviour {
	
	public Rigidbody[] allRigidbodys;
    public string audioName = "Common/Behit";
		
	// Use this for initialization
	void Start () {
		enableRigidbody(false);
	}
	
	void enableRigidbody(bool enable)
	{
		foreach (Rigidbody rb in allRigidbodys) {
			rb.isKinematic = !enable;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == (int)GameLayer.ATK_PLAYER) {
			// Each piece is pushed with an impulse of 30 along the line from the attacker to the
			// prop's root, so every piece gets the same push direction, and disappears after 15
			// seconds.
			enableRigidbody(true);
			foreach(Rigidbody rb in allRigidbodys) {
				Vector3 force = transform.position - other.transform.position;
				force.Normalize();
				force *= 30;
				
				rb.AddForce(force,ForceMode.Impulse);
				
				rb.gameObject.AddComponent<LifeTime>().MaxLifeTime = 15;
			}
			// Turning off the prop's own collider stops further triggers, so the burst runs once.
			collider.enabled = false;
			
			if (Utility.Probability(1f)) {
				GameObject gold = Utility.createGameObject("Model/Jinbi001");
				// The gold sits on the scene ground under the prop, worth 5 to 9 since the integer
				// upper bound is excluded, and expires after 30 seconds.
				float height = Utility.getSceneHeight(transform.position.x,transform.position.z);
				gold.transform.position = new Vector3(transform.position.x,height,transform.position.z);
                
				Utility.addComponent<Gold>(gold).goldNum = Random.Range(5,10);
				Utility.addComponent<LifeTime>(gold).MaxLifeTime = 30;
			}
			
			// One roll picks both the particle prefab and the Ghost's RedGhost flag, so the look
			// and the orb type always match.
			bool isRedGhost = Utility.Probability(0.5f);
			GameObject ghost = Utility.createGameObject(isRedGhost?"Particles/xueqiu":"Particles/lanqiu");
			ghost.transform.position = transform.position + new Vector3(0, 2f, 0);
            
			Utility.addComponent<Ghost>(ghost).RedGhost = isRedGhost;
			Utility.addComponent<LifeTime>(ghost).MaxLifeTime = 20;

            // An AudioSource is added when missing so the clip has something to play on; if the
            // clip cannot be found, it warns and returns, but the drops have already spawned.
            if (audio == null)
            {
                gameObject.AddComponent<AudioSource>();
            }

            AudioClip clip = GameGoManager.Instance.GetAudioByName(audioName);
            if (clip == null)
            {
                LogManager.LogWarning("Can't found audio , name <" + audioName + ">");
                return;
            }

            if (clip != null)
            {
                audio.clip = clip;
            }

            audio.Play();
		}
	}
}
