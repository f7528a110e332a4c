/*
 * Shows the message passed to Init for one second, then destroys itself; Init must run before
 * Start.
 */
using UnityEngine;
using System.Collections;

public class Match3_Notice : MonoBehaviour 
{
	public UISysFontLabel label = null;
	
	private string msg = null;
    
	public void Init(string _msg)
	{
        this.msg = _msg;
	}

	private void Start()
	{
		this.label.Text = this.msg;

		this.StartCoroutine(this.Wait());
	}
	
	private IEnumerator Wait()
	{
		yield return new WaitForSeconds(1f);
		
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
