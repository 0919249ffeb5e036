// The player's `dump`: one line an active object of the scene, indented by depth, with what a job shows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Prints the scene for the player's dump command, walking down from Host.Roots.
/// </summary>
static class Dump
{
    public static void Scene(TextWriter output)
    {
        output.WriteLine("scene " + Host.ActiveScene);
        foreach (GameObject root in Host.Roots) Write(output, root, 1);
        foreach (string line in GL.lines) output.WriteLine("  GL line " + line);
    }

    static void Write(TextWriter output, GameObject go, int depth)
    {
        // An inactive object ends the walk there: neither it nor any of its children, active or
        // not, gets a line.
        if (!go.activeSelf) return;
        var parts = new List<string> { new string(' ', depth * 2) + go.name };
        Transform t = go.transform;
        // Only transform values that differ from the defaults are shown. Position is in world
        // space, and rotation is given as Euler angles.
        if (t.position != Vector3.zero) parts.Add("pos=" + t.position);
        if (t.rotation.eulerAngles != Vector3.zero) parts.Add("rot=" + t.rotation.eulerAngles);
        if (t.localScale != Vector3.one) parts.Add("scale=" + t.localScale);
        foreach (Component c in go.GetComponents<Component>())
        {
            // The first matching case wins. UILabel and UISprite derive from UIWidget, so they
            // must come before its case, or a label would show only its alpha. Components that
            // match no case add nothing.
            switch (c)
            {
                case Renderer r:
                    // A renderer with no material prints just "renderer on" or "renderer off". A
                    // material with no main texture shows tex=none.
                    parts.Add("renderer " + (r.enabled ? "on" : "off") + (r.material == null ? "" :
                        " material=" + r.material.name + " color=" + r.material.color + " tex=" + (r.material.mainTexture?.name ?? "none")));
                    break;
                case Camera cam:
                    parts.Add("camera rect=" + cam.rect + " fov=" + System.Math.Round(cam.fieldOfView, 2));
                    break;
                case UILabel label:
                    parts.Add("label \"" + label.text + "\"");
                    break;
                case UISprite sprite:
                    parts.Add("sprite " + sprite.spriteName + " alpha=" + System.Math.Round(sprite.alpha, 2) + " fill=" + System.Math.Round(sprite.fillAmount, 2));
                    break;
                case UIWidget widget:
                    parts.Add("alpha=" + System.Math.Round(widget.alpha, 2));
                    break;
                case UISlider slider:
                    parts.Add("slider=" + System.Math.Round(slider.value, 2));
                    break;
                case AudioSource audio:
                    parts.Add("audio " + (audio.isPlaying ? audio.playing?.name : "stopped"));
                    break;
                case Animator animator:
                    parts.Add("animator [" + string.Join(",", animator.TrueBools) + "] " + animator.CurrentState);
                    break;
            }
        }
        output.WriteLine(string.Join(" ", parts));
        // Children come right after their parent, one level deeper, so the output reads as an
        // indented tree.
        foreach (Transform child in t) Write(output, child.gameObject, depth + 1);
    }
}
