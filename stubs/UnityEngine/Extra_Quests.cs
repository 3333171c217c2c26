// Stand-in for Unity's ScriptableObject.CreateInstance(Type) (MissionManager makes each mission as the
// class the mission data file names).
using System;

namespace UnityEngine
{
    public partial class ScriptableObject
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Engine.CreateInstanceRaw(type);
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
