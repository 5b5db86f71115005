/*
 * Plain holder for an id, a script type and script text.
 */
using UnityEngine;

public class TutorialDataClass 
{
	public int id;
	public int scriptType;
	public string scriptString;
}
