/*
 * Stores selectable candidates and a count, gathers asset ids from the base class and then from
 * each candidate, and builds an EntitySelectorController from the given entity data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia {
public class EntitySelectorControlData : ControlClass {
  public List<CandidateData> candidate_list;
  public int count = 1;
  public EntitySelectorControlData(){
  }
  public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack){
    base.GetAssetIds(result, callStack);
    // A null list adds no candidate ids.
    if(candidate_list!=null){
      foreach(var e in candidate_list){
	e.GetAssetIds(result, callStack);
      }
    }
  }
  public override EntityController CreateController(EntityData v){
    return new EntitySelectorController(v);
  }
}
}
