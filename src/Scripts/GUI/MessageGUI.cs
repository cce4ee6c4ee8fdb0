/*
 * Draws a 1024x100 box at the bottom of the screen listing up to 20 recent messages, highest Id
 * first, each prefixed with its year and month.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using Bitverse.Unity.Gui.Builder;

/// <summary>
/// 大域のメッセージ欄
/// </summary>
public class MessageGUI : ApplicationGUI
{
    private readonly int maxMessages = 20;

    protected override void TemplateOnGUI()
    {
        var offset = new Point(5, 5);
        var windowSize = new Size(1024, 100);
        var messageSize = new Size(windowSize.Width, 20);
        var messages = GetMessages();
        var windowRect = new Rect(0, Screen.height - windowSize.H, windowSize.W, windowSize.H);
        GUI.BeginGroup(windowRect);
        GUI.Box(new Rect(0, 0, windowSize.W, windowSize.H), string.Empty);
        messages.ForEachWithIndex((message, i) =>
        {
            GUI.Label(new Rect(offset.X, offset.Y + messageSize.H * i, messageSize.Width, messageSize.H),
                      message.CreateYM.ToString("yyyy/MM") + "  " + message.Text);
        });
        GUI.EndGroup();
    }

    private List<Message> GetMessages()
    {
        // Keeps messages created within the twelve months before Global.CurrentYM and sorts them
        // by descending Id, so Take keeps at most maxMessages of the highest Ids.
        var recentMessages = Message.All.Where(message => message.CreateYM >= Global.CurrentYM.AddMonths(-12))
                               .OrderByDescending(message => message.Id);
        return new List<Message>(recentMessages.Take(maxMessages));
    }
}
