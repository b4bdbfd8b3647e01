/*
 * Message panel whose close button pops it off the panel stack.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MessageController : PanelBase
{
    public Button close;
    protected override void Start(){
        base.Start();

        AddVocalButtonListener(close,OnClickClose);
    }
    private void Update()
    {
        
    }

    private void OnClickClose(){
        PopPanel();
    }
    }
