/*
 * Mission subclass with no members of its own; all behavior comes from Mission.
 */
using UnityEngine;

public class Mission_S_29_1 : Mission {

	     
}
