/*
 * Reply to a move: under data, the explore session and the list of nodes explored.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MoveExploreResponse {
    public string resultCode;
    public string resultMessage;
    public MoveExploreResponseData data;
}

[Serializable]
public class MoveExploreResponseData {
    public ExploreSessionObj exploreSession;
    public List<ExploreMapNodeObj> nodesExplored;
}
