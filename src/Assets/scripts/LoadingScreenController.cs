/*
 * Start and Update are empty, so this component does nothing per frame.
 */
using UnityEngine;

public class LoadingScreenController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
