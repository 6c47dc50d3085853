/*
 * Drives the look of a worm goal from the open state of the WormGoal above it. Each frame Update
 * checks that state and, only when it has changed, swaps the collider radius, the Animator
 * "unlocked" flag, the particle effects and the target scale and spin speeds. Every frame it then
 * eases the current values toward those targets and advances several angles that wrap at 2π. It
 * writes the results into goalMat and goalParticleMat as 2x2 rotation matrices, offsets, cutoffs
 * and a scale.
 */
using UnityEngine;


public class Goal2UV : MonoBehaviour{

	private WormGoal wormGoalScript;
	private Animator anim;
	public SphereCollider thisCol;
	/// <summary>
	/// Three cutoff values that oscillate on their own sine clocks; they are packed into the
	/// "_Cutoffs" vector each frame.
	/// </summary>
	private float aCutoff1;
	private float aCutoff2;
	private float aCutoff3;
	
	private float aCutoff1WrappedTime;
	private float aCutoff2WrappedTime;
	private float aCutoff3WrappedTime;
	
	public Material goalMat;
	public Material goalParticleMat;
	private Vector4 Pos1 = Vector4.zero;
	private Vector4 Pos2 = Vector4.zero;
	private Vector4 Cutoffs = Vector4.zero;
	
	public ParticleSystem fxOpen;
	public ParticleSystem fxOpenBurst;
	public ParticleSystem fxClosed;
	
	public float fxOpenRotationSpeed = 40f;
	
	/// <summary>
	/// scale is the value sent to the shaders; LerpScale eases toward newScale, which is 0.35 when
	/// open and 1 when closed.
	/// </summary>
	private float scale = 1f;
	private float LerpScale = 1f;
	private float newScale = 1f;
	
	public bool goalUnlocked;
	public bool suckPulse;
	private bool prevGoalUnlocked;
	
	/// <summary>
	/// Current spin speeds in radians per second; each one eases toward its matching new speed
	/// whenever the open state changes.
	/// </summary>
	private float diffuseRotationSpeed = 1f;
	private float newDifRotSpeed = 1f;
	private float diffuseWrappedTime;
	
	private float wrapTimeLimit;
	private float alphaWrappedTime;
	private float alpha2WrappedTime;
	private float alphaRotationSpeed = 2f;
	private float alpha2RotationSpeed = 1.3f;
	private float newAlphaRotSpeed = 1f;
	
	/// <summary>
	/// Each vector holds a 2x2 rotation matrix (cos, ±sin, ∓sin, cos) built from one wrapped angle.
	/// </summary>
	private Vector4 rotationMatrix;
	private Vector4 rotationMatrix2;
	private Vector4 rotationMatrix3;
	
	private float pulseScale;
	

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		// Needs a WormGoal on this object or a parent. thisCol, the three particle systems and
		// both materials must be assigned, or Update fails.
		wormGoalScript = GetComponentInParent<WormGoal>();
		goalUnlocked = wormGoalScript.m_Open;
		// One full turn in radians; every wrapped angle is kept in the range [0, 2π).
		wrapTimeLimit = (Mathf.PI*2f);
	
		
	
	}
	void Update () {
		goalUnlocked = wormGoalScript.m_Open;
		
		// Runs only on a change. prevGoalUnlocked starts false, so a goal that starts closed keeps
		// its inspector settings until it has opened and closed once.
		if(goalUnlocked != prevGoalUnlocked){
			if(goalUnlocked){
				thisCol.radius = 1.2f;
				anim.SetBool("unlocked",true);
				newScale = 0.35f;
				
				fxClosed.Stop();
				fxOpen.Play();
				fxOpenBurst.Play();
				
				newDifRotSpeed = 3f;
				newAlphaRotSpeed = 1f;
				
			} else {
				thisCol.radius = 0.45f;
				anim.SetBool("unlocked",false);
				newScale = 1f;
				
				fxClosed.Play();
				fxOpen.Stop();
				
				newDifRotSpeed = 1f;
				newAlphaRotSpeed = 0.5f;
			}
		}
		// suckPulse is a one-shot request set from outside; it is cleared here after firing the
		// Animator "pulse" trigger.
		if(suckPulse){
			pulseScale = newScale*0.1f;
			scale -=pulseScale;
			suckPulse = false;
			anim.SetTrigger("pulse");
		}
		
		// Spins the open effect about its local z axis at fxOpenRotationSpeed degrees per second.
		if(fxOpen.isPlaying){
			Vector3 euler = fxOpen.transform.localRotation.eulerAngles;
			euler.z -= Time.deltaTime*fxOpenRotationSpeed;
			fxOpen.transform.localRotation = Quaternion.Euler(euler);
		} 
		
		// The pulse is read back from localScale.x. For example, 3 gives 0 and 3.5 gives 0.1, so
		// scale becomes LerpScale minus 0.1.
		pulseScale = (transform.localScale.x-3)*0.2f;
		// Exponential easing; at 60 fps each frame closes about 8% of the gap to newScale.
		LerpScale = Mathf.Lerp(LerpScale,newScale,5f*Time.deltaTime);
		scale = LerpScale-pulseScale;
		
		
		diffuseRotationSpeed = Mathf.Lerp(diffuseRotationSpeed,newDifRotSpeed,2f*Time.deltaTime);
		alphaRotationSpeed = Mathf.Lerp(alphaRotationSpeed,newAlphaRotSpeed,2f*Time.deltaTime);
		// Wrapping with Repeat keeps the angles small, so sin and cos do not lose float precision
		// as time grows.
		diffuseWrappedTime = Mathf.Repeat(diffuseWrappedTime+diffuseRotationSpeed*Time.deltaTime,wrapTimeLimit);
		alphaWrappedTime = Mathf.Repeat(alphaWrappedTime+alphaRotationSpeed*Time.deltaTime,wrapTimeLimit);
		alpha2WrappedTime = Mathf.Repeat(alpha2WrappedTime+alpha2RotationSpeed*Time.deltaTime,wrapTimeLimit);
		float sin = Mathf.Sin(diffuseWrappedTime);
		float cos = Mathf.Cos(diffuseWrappedTime);
		

		float sinAlpha = Mathf.Sin(alphaWrappedTime);
		float cosAlpha = Mathf.Cos(alphaWrappedTime);
		
		float sinAlpha2 = Mathf.Sin(alpha2WrappedTime);
		float cosAlpha2 = Mathf.Cos(alpha2WrappedTime);
		
		// Turns the object about its own position around world z by 2 degrees per second.
		transform.RotateAround(transform.position,Vector3.forward,2f*Time.deltaTime);
		rotationMatrix.x = cos;
		rotationMatrix.y = sin;
		rotationMatrix.z = -sin;
		rotationMatrix.w = cos;
		
		// The signs of sin are swapped compared with rotationMatrix, so this matrix turns the
		// other way.
		rotationMatrix2.x = cosAlpha;
		rotationMatrix2.y = -sinAlpha;
		rotationMatrix2.z = sinAlpha;
		rotationMatrix2.w = cosAlpha;
		
		rotationMatrix3.x = cosAlpha2;
		rotationMatrix3.y = sinAlpha2;
		rotationMatrix3.z = -sinAlpha2;
		rotationMatrix3.w = cosAlpha2;
		// These are shared material assets, so every renderer using goalMat or goalParticleMat
		// receives these values.
		goalMat.SetVector("_Offset", new Vector4(transform.position.x-0.5f, transform.position.y-0.5f, 0, 0));
		goalMat.SetVector("_Rotation", rotationMatrix);
		goalMat.SetVector("_Rotation2", rotationMatrix2);
		goalMat.SetVector("_Rotation3", rotationMatrix3);
		
		goalParticleMat.SetVector("_Offset", new Vector4(transform.position.x-0.5f, transform.position.y-0.5f, 0, 0));
		goalParticleMat.SetVector("_Rotation", rotationMatrix);

		aCutoff1WrappedTime = Mathf.Repeat(aCutoff1WrappedTime+0.7f*Time.deltaTime,wrapTimeLimit);
		aCutoff2WrappedTime = Mathf.Repeat(aCutoff2WrappedTime+1.4f*Time.deltaTime,wrapTimeLimit);
		aCutoff3WrappedTime = Mathf.Repeat(aCutoff3WrappedTime+2.9f*Time.deltaTime,wrapTimeLimit);

		// aCutoff1 swings between 0.1 and 0.3, and aCutoff2 and aCutoff3 swing between 0.25 and
		// 0.75.
		aCutoff1 = Mathf.Sin(aCutoff1WrappedTime)*0.1f+0.2f;
		aCutoff2 = Mathf.Sin(aCutoff2WrappedTime)*0.25f+0.5f;
		aCutoff3 = Mathf.Sin(aCutoff3WrappedTime)*0.25f+0.5f;
		
		// Both offsets trace a circle of radius 0.05 on the first cutoff clock; Pos2 swaps sin and
		// cos, so it moves in the opposite direction.
		Pos1 = new Vector4(Mathf.Sin(aCutoff1WrappedTime)*0.05f,Mathf.Cos(aCutoff1WrappedTime)*0.05f,0,0);
		Pos2 = new Vector4(Mathf.Cos(aCutoff1WrappedTime)*0.05f,Mathf.Sin(aCutoff1WrappedTime)*0.05f,0,0);
		// x and y are scaled down by 0.6, and w carries the current scale.
		Cutoffs = new Vector4(aCutoff1*0.6f,aCutoff2*0.6f,aCutoff3,scale);

		// The Vector4 is implicitly converted to a Color, so the four floats reach the shader
		// unchanged.
		goalMat.SetColor("_Pos1",Pos1);
		goalMat.SetColor("_Pos2",Pos2);
		
		goalMat.SetColor("_Cutoffs",Cutoffs);
		goalParticleMat.SetFloat("_Scale",scale);
		
		// Stored for the next frame's change check.
		prevGoalUnlocked = goalUnlocked;
	}

	/// <summary>
	/// Replays the burst effect; nothing in this class calls it.
	/// </summary>
	public void EndPulse(){
		fxOpenBurst.Play();
	}
}
