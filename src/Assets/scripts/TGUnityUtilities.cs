/*
 * Returns a random integer from min to max inclusive, because the integer Random.Range excludes
 * its upper bound.
 */
using UnityEngine;

public class TGUnityUtilities : MonoBehaviour {
	public static int RandomNumber(int min, int max) {
        int num = min;
        while(true) {
            num = UnityEngine.Random.Range(min, max+1);
            if(num <= max) {
                break;
            }
        }
        return num;
	}
}
