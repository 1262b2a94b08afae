/*
 * Copies a file into a given folder from a coroutine that does all its work on its first step.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>SGPC (PC player) helper that copies a file out.</summary>
    public class SgpcMsg : MonoSingleton<SgpcMsg>
    {
        public IEnumerator ShareToAbroad11(RawFile file, string destDir)
        {
            // The copy keeps the source's name, and overwrite is on, so a file of that name
            // already in destDir is replaced.
            File.Copy(file.getLocation(), Path.Combine(destDir, file.getName()), true);
            Debug.Log("copied " + file.getName() + " to " + destDir);
            yield break;
        }
    }
}
