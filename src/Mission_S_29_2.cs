/*
 * Floor-progress mission. While PickUped, STFloors params update currentFloor, which never
 * decreases, and floor 5 finishes the mission.
 */
using UnityEngine;

public class Mission_S_29_2 : Mission {


    [SerializeField]
    private int currentFloor;
    public override void HandleParam(MissionParam mp)
    {
        if(state == (int)State.PickUped)
        {
            STFloors param = mp as STFloors;
            if (param != null && param.currentfloor >= currentFloor)//检测通过
            {
                currentFloor = param.currentfloor;
                // This is an exact match. For example, a jump from 4 straight to 6 is stored but
                // does not finish the mission.
                if (currentFloor == 5)//完成最后一层
                {
                    SetState((int)State.Finished);
                }
            }
        }else
        {
            Debug.Log("有任务没有开启 ： " + hashId.ToString());
        }
	}
}
