/*
 * Holds a scene name, a stage name and two part indexes, set together by the constructor and
 * passed as one argument.
 */
using UnityEngine;

public class LoadSceneBgParamter
{
    public string sceneName = string.Empty;
    public string stageName = string.Empty;
    public int partAIndex;
    public int partBIndex;

    public LoadSceneBgParamter(string _sceneName, string _stageName, int _partAIndex, int _partBIndex)
    {
        this.sceneName = _sceneName;
        this.stageName = _stageName;
        this.partAIndex = _partAIndex;
        this.partBIndex = _partBIndex;
    }
}
