/*
 * Builds HOTween sequences that tween this transform's local X and Y, and ends each axis at zero.
 * There are two independent channels. shock builds a decaying burst on shakeSequence and
 * secondShakeSequence and is gated by priority. shake builds an undecayed shake on the two ...2
 * sequences and chains itself in 20-step chunks until its time runs out or stopShake replaces it.
 * Each channel puts the stronger axis on its first sequence and the weaker axis on its second,
 * where it gets more and shorter swings. The pause and resume events from the CamPuppet's caller
 * pause or replay whatever is still live.
 */
using UnityEngine;
using Holoville.HOTween;

public class Shaker : MonoBehaviour {
	CamPuppet pup;

	Sequence shakeSequence,secondShakeSequence;
	Sequence shakeSequence2,secondShakeSequence2;

	/// <summary>
	/// Priority of the running shock. -100 means idle, and finishShaking puts it back so any later
	/// shock is accepted.
	/// </summary>
	int lastPriority=-100;

	/// <summary>
	/// These hold the last settings passed to shake. A call with intensityX of -1 reads them back
	/// instead of overwriting them.
	/// </summary>
	public float intensityX;
	public float intensityY;
	public int vibrationsPerSecond;
	public float randomness;

	Transform tr;

	void Awake() {
		// Cached in Awake because Start and every tween builder read pup and tr, and Awake runs
		// before Start.
		pup = GetComponent<CamPuppet>();
		tr = transform;
	}

	void Start() {
		pup.caller.Listen("pause",onPause);
		pup.caller.Listen("resume",onResume);
	}
	
	/// <summary>
	/// Completed sequences are killed and nulled so onResume will not replay them. Unfinished ones
	/// are only paused so they can continue where they stopped.
	/// </summary>
	void onPause() {
		if(shakeSequence!=null){
			if(shakeSequence.isComplete){
				shakeSequence.Kill();
				shakeSequence=null;
			}else{
				shakeSequence.Pause();
			}
		}

		if(shakeSequence2!=null){
			if(shakeSequence2.isComplete){
				shakeSequence2.Kill();
				shakeSequence2=null;
			}else{
				shakeSequence2.Pause();
			}
		}

		if(secondShakeSequence!=null){
			if(secondShakeSequence.isComplete){
				secondShakeSequence.Kill();
				secondShakeSequence=null;
			}else{
				secondShakeSequence.Pause();
			}
		}

		if(secondShakeSequence2!=null){
			if(secondShakeSequence2.isComplete){
				secondShakeSequence2.Kill();
				secondShakeSequence2=null;
			}else{
				secondShakeSequence2.Pause();
			}
		}
	}

	void onResume() {
		if(shakeSequence!=null)
			shakeSequence.Play();
		
		if(shakeSequence2!=null)
			shakeSequence2.Play();

		if(secondShakeSequence!=null)
			secondShakeSequence.Play();

		if(secondShakeSequence2!=null)
			secondShakeSequence2.Play();
	}

	/// <summary>
	/// Time is counted in 60ths of a second: vibrations is vibrationsPerSecond*time/60, and each
	/// phase step later becomes about 1/60 s through the 0.0166 factor. A call whose priority is
	/// below the running shock's is dropped. Equal or higher priority replaces the running shock
	/// after killing both of its sequences.
	/// </summary>
	public void shock(int time=30,float intensityX=20,float  intensityY=20,int vibrationsPerSecond=10, float randomness=.5f, int priority=0){
		if(priority<lastPriority) return;
		lastPriority=priority;
		if(shakeSequence!=null)
			shakeSequence.Kill();
		if(secondShakeSequence!=null)
			secondShakeSequence.Kill();

		shakeSequence = new Sequence(new SequenceParms().OnComplete(finishShaking).UpdateType(UpdateType.LateUpdate));
		secondShakeSequence = new Sequence(new SequenceParms().UpdateType(UpdateType.LateUpdate));

		// With the defaults this is 10/60*30 = 5 swings. The value is truncated and never drops
		// below 1.
		int vibrations=(int)(vibrationsPerSecond/60f*time);
		if(vibrations<1)
			vibrations=1;

		// Dividing time by 0.81 gives the secondary axis more swings. With the defaults, 30/0.81 ≈
		// 37 steps, which gives 6 swings.
		int vibrationsB=(int)(vibrationsPerSecond/60f*(time/.81f));
		if(vibrationsB<1)
			vibrationsB=1;

		// time/vibrations is integer division before halving: 30/5 = 6, and half of that is 3. The
		// jitter is then (int)(3*0.5*0.33) = 0, so the defaults produce no timing jitter.
		int phaseTime=(int)(time/vibrations*.5f);
		int phaseTimePart=(int)(phaseTime*randomness*.33f);

		// Decay factor that MakeXShakes and MakeYShakes apply twice per swing. With 5 swings it is
		// 1-1/4.4 ≈ 0.77.
		float intensityLoss = 1-1f/(vibrations*.88f);

		// Equal strengths are split by 0.1 on a random axis, so one axis is always strictly larger
		// and takes the primary sequence.
		if(intensityY==intensityX){
			if(Random.value>.5f)
				intensityX+=.1f;
			else
				intensityY+=.1f;
		}

		float intensityPart,intensityPartB;

		// The stronger axis gets the full phaseTime, a 0.33 share of randomness and the sequence
		// that fires finishShaking. The weaker axis gets 90% of the timing, a 0.66 share and
		// vibrationsB swings.
		if(intensityX>intensityY){
			intensityPart=intensityX*randomness*.33f;
			intensityPartB=intensityY*randomness*.66f;

			MakeXShakes(intensityX,intensityPart,phaseTime,phaseTimePart,vibrations,intensityLoss,shakeSequence);
			MakeYShakes(intensityY,intensityPartB,(int)(phaseTime*.9f),(int)(phaseTimePart*.9f),vibrationsB,intensityLoss,secondShakeSequence);
		}
		else{
			intensityPartB=intensityY*randomness*.33f;
			intensityPart=intensityX*randomness*.66f;

			MakeYShakes(intensityY,intensityPartB,phaseTime,phaseTimePart,vibrations,intensityLoss,shakeSequence);
			MakeXShakes(intensityX,intensityPart,(int)(phaseTime*.9f),(int)(phaseTimePart*.9f),vibrationsB,intensityLoss,secondShakeSequence);
		}

		shakeSequence.Play();
		secondShakeSequence.Play();
	}

	/// <summary>
	/// Runs only when the primary shock sequence completes, even if the secondary one is still
	/// running. It eases back to the origin over 0.1 s and reopens shocks to any priority.
	/// </summary>
	void finishShaking(TweenEvent p_callbackData){
		HOTween.To(tr,.1f,new TweenParms().Prop("localPosition",new Vector3()));
		lastPriority=-100;
	}

	/// <summary>
	/// A time of -1 or above 20 is played as 20-step chunks chained through ContinueShaking. A time
	/// from 0 to 20 plays once and ends. intensityY, vibrationsPerSecond and randomness follow
	/// intensityX: they are either all stored or all read back.
	/// </summary>
	public void shake(int time=-1,float intensityX=5,float intensityY=5,int vibrationsPerSecond=12, float randomness=.8f){
		if(shakeSequence2!=null){
			shakeSequence2.Kill();
		}
		if(secondShakeSequence2!=null){
			secondShakeSequence2.Kill();
		}

		// ContinueShaking passes -1 here, so every later chunk reuses the settings stored by the
		// first one.
		if(intensityX==-1){
			intensityX=this.intensityX;
			intensityY=this.intensityY;
			vibrationsPerSecond=this.vibrationsPerSecond;
			randomness=this.randomness;
		}
		else{
			this.intensityX=intensityX;
			this.intensityY=intensityY;
			this.vibrationsPerSecond=vibrationsPerSecond;
			this.randomness=randomness;
		}

		bool finish;
		if(time>-1&&time<=20){
			finish=true;
			shakeSequence2 = new Sequence(new SequenceParms().UpdateType(UpdateType.LateUpdate));
		}else{
			finish=false;
			// Each chunk hands on time-20. For example, 50 becomes 30, then 10, which is the final
			// chunk. A time of -1 becomes -21, then -41 and so on, so a negative time keeps
			// shaking until stopShake or another shake call.
			shakeSequence2 = new Sequence(new SequenceParms().OnComplete(ContinueShaking,time-20,-1f,-1f,-1,-1f).UpdateType(UpdateType.LateUpdate));
			time=20;
		}

		secondShakeSequence2 = new Sequence(new SequenceParms().UpdateType(UpdateType.LateUpdate));

		// This count is rounded rather than truncated. The defaults give 12/60*20+0.5, so 4
		// swings, a phaseTime of (int)((20/4)*0.5) = 2 and no jitter. The weaker axis gets 8
		// swings with a phaseTime of 1, and the intensityLoss of 1 keeps every swing at full
		// strength.
		int vibrations=(int)(vibrationsPerSecond/60f*time+.5f);
		if(vibrations<1)
			vibrations=1;
		int phaseTime=(int)(time/vibrations*.5f);
		int phaseTimePart=(int)(phaseTime*randomness*.33f);

		if(intensityY==intensityX){
			if(Random.value>.5f)
				intensityX+=.1f;
			else
				intensityY+=.1f;
		}

		float intensityPart,intensityPartB;
		if(intensityX>intensityY){
			intensityPart=intensityX*randomness*.33f;
			intensityPartB=intensityY*randomness*.66f;
			MakeXShakes(intensityX,intensityPart,phaseTime,phaseTimePart,vibrations,1,shakeSequence2,finish);
			MakeYShakes(intensityY,intensityPartB,(int)(phaseTime*.9f),(int)(phaseTimePart*.9f),vibrations*2,1,secondShakeSequence2,finish);
		}
		else{
			intensityPartB=intensityY*randomness*.33f;
			intensityPart=intensityX*randomness*.66f;
			MakeYShakes(intensityY,intensityPartB,phaseTime,phaseTimePart,vibrations,1,shakeSequence2,finish);
			MakeXShakes(intensityX,intensityPart,(int)(phaseTime*.9f),(int)(phaseTimePart*.9f),vibrations*2,1,secondShakeSequence2,finish);
		}

		shakeSequence2.Play();
		secondShakeSequence2.Play();
	}

	/// <summary>
	/// Unpacks the OnComplete arguments in the order shake packed them. Each cast must match the
	/// boxed type, int or float, or the unboxing throws.
	/// </summary>
	public void ContinueShaking(TweenEvent data) {
		shake((int)data.parms[0],(float)data.parms[1],(float)data.parms[2],(int)data.parms[3],(float)data.parms[4]);
	}

	/// <summary>
	/// Replaces only the shake channel with a single 0.1 s ease back to the origin. The new
	/// sequence has no OnComplete, so it schedules no further chunk, and a running shock is left
	/// untouched.
	/// </summary>
	public void stopShake() {
		if(shakeSequence2!=null){
			shakeSequence2.Kill();
		}
		if(secondShakeSequence2!=null){
			secondShakeSequence2.Kill();
		}
		
		shakeSequence2 = new Sequence(new SequenceParms().UpdateType(UpdateType.LateUpdate));
		
		TweenParms TPara = new TweenParms();
		TPara.Ease(EaseType.EaseInOutSine);
		TPara.Prop("localPosition",new Vector3(0,0,0));
		shakeSequence2.Append(HOTween.To(tr,.1f,TPara));
		shakeSequence2.Play();
	}

	/// <summary>
	/// Appends an opening swing to a random side at half duration. Then, for each vibration, it
	/// appends a swing across (EaseIn) and a swing back (EaseOut), each shrunk by intensityLoss. A
	/// closing ease to 0 comes last. Each duration is phaseTime plus an integer jitter, in steps of
	/// about 1/60 s.
	/// </summary>
	void MakeYShakes(float intensity,float intensityPart,int phaseTime,int phaseTimePart,int vibrations, float intensityLoss,Sequence sequence,bool finish=true) {
		int i;
		if(Random.value>.5f)
			i=1;
		else i=-1;

		int vibrationsLeft=vibrations;

		TweenParms TPara = new TweenParms();
		TPara.Ease(EaseType.EaseInOutSine);
		TPara.Prop("localPosition", new PlugVector3Y( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
		sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*.00833f, TPara));		//0.5
		
		
		// Post-decrement, so the body runs exactly vibrations times and sees vibrationsLeft as 0
		// on its last pass.
		while(vibrationsLeft-->0) {
			i*=-1;
			intensity*=intensityLoss;
			
			TPara = new TweenParms();
			TPara.Ease(EaseType.EaseIn);
			TPara.Prop("localPosition", new PlugVector3Y( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
			sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));	//1
			
			intensity*=intensityLoss;
			
			TPara = new TweenParms();
			TPara.Ease(EaseType.EaseOut);
			i*=-1;
			// On the last pass, when finish is false, the return swing aims at 0 instead of a
			// side.
			if( vibrationsLeft > 0 || finish ) {
				TPara.Prop("localPosition", new PlugVector3Y( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
			}
			else {
				TPara.Prop("localPosition", new PlugVector3Y( 0 ), true);
			}
			sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));
		}
		
		// Always ends the axis at 0, whatever the loop did.
		TPara = new TweenParms();
		TPara.Ease(EaseType.EaseOut);
		TPara.Prop("localPosition", new PlugVector3Y( 0 ), true);
		sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));
	}

	/// <summary>
	/// Same swing pattern as MakeYShakes, applied to the X component.
	/// </summary>
	void MakeXShakes(float intensity,float intensityPart,int phaseTime,int phaseTimePart,int vibrations, float intensityLoss,Sequence sequence,bool finish=true) {
		int i;
		if(Random.value>.5f)
			i=1;
		else i=-1;

		int vibrationsLeft=vibrations;

		TweenParms TPara = new TweenParms();
		TPara.Ease(EaseType.EaseInOutSine);
		TPara.Prop("localPosition", new PlugVector3X( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
		sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*.00833f, TPara));		//0.5

		while(vibrationsLeft-->0) {
			i*=-1;
			intensity*=intensityLoss;

			TPara = new TweenParms();
			TPara.Ease(EaseType.EaseIn);
			TPara.Prop("localPosition", new PlugVector3X( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
			sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));	//1

			intensity*=intensityLoss;

			TPara = new TweenParms();
			TPara.Ease(EaseType.EaseOut);
			i*=-1;
			if( vibrationsLeft > 0 || finish ) {
				TPara.Prop("localPosition", new PlugVector3X( intensity*i+Random.Range(-intensityPart,intensityPart) ), true);
			}
			else {
				TPara.Prop("localPosition", new PlugVector3X( 0 ), true);
			}
			sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));
		}
		
		TPara = new TweenParms();
		TPara.Ease(EaseType.EaseOut);
		TPara.Prop("localPosition", new PlugVector3X( 0 ), true);
		sequence.Append(HOTween.To(tr,(phaseTime+Random.Range(-phaseTimePart,phaseTimePart))*0.0166f, TPara));
	}
}
