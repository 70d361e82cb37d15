/*
 * Forwards each change of the Toggle on this object to a method named by call_back on the panel's
 * script. The call passes five stored arguments plus the new state. UpdateData fills those
 * arguments from a Hashtable and may set an initial state. OnEnable reapplies that state each time
 * the object is enabled.
 */
using LuaFramework;
using System.Timers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBindChild_Toggle : UIBindChildBase
{
    public Transform panel;
    public string call_back;
    object param1;
    object param2;
    object param3;
    object param4;
    object param5;
    bool init_state = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void Awake()
    {
        Toggle toggle = transform.GetComponent<Toggle>();
        if(toggle != null)
        {
            // Registered once in Awake. The delegate reads param1 to param5 when it fires, so the
            // values from the latest UpdateData are passed. Panel must be set.
            toggle.onValueChanged.AddListener(delegate(bool bSelected)
            {
                Util.CallMethod(panel.name, call_back, param1, param2, param3, param4, param5, bSelected);
            });
        }
    }
    void OnEnable()
    {
        Toggle toggle = transform.GetComponent<Toggle>();
        if (toggle != null)
        {
            // Setting isOn to a different value raises onValueChanged, so enabling can itself
            // trigger the callback.
            toggle.isOn = init_state;
        }
    }
    protected void UpdateData(object data)
    {
        Hashtable param = data as Hashtable;
        if (param.ContainsKey("param1"))
        {
            param1 = param["param1"];
        }
        else
        {
            // A missing key resets its argument to null, so values never carry over from an
            // earlier call.
            param1 = null;
        }
        if (param.ContainsKey("param2"))
        {
            param2 = param["param2"];
        }
        else
        {
            param2 = null;
        }
        if (param.ContainsKey("param3"))
        {
            param3 = param["param3"];
        }
        else
        {
            param3 = null;
        }
        if (param.ContainsKey("param4"))
        {
            param4 = param["param4"];
        }
        else
        {
            param4 = null;
        }
        if (param.ContainsKey("param5"))
        {
            param5 = param["param5"];
        }
        else
        {
            param5 = null;
        }
        if (param.ContainsKey("init"))
        {
            // Applied at once, and stored so that OnEnable can restore it later.
            init_state = System.Convert.ToBoolean(param["init"]);
            Toggle toggle = transform.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = init_state;
            }
        }
    }
}
