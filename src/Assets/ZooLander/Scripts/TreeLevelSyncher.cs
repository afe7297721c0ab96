/*
 * At start, calls moveTo with 4.5 or 10.5, with even odds.
 */
using UnityEngine;

public class TreeLevelSyncher : MovingElementSyncher {


	void Start(){
		if(Random.value>0.5f){
			moveTo(4.5f);
		}else{
			moveTo(10.5f);
		}
	}
}
