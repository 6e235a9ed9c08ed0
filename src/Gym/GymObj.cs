/*
 * One dojo as the client holds it: id, level and challenge lock date, its owner and owner session,
 * and the trainer axie with its skill, config, meta crystal, primal effect and enchant key.
 * mergeWith refreshes a cached dojo in place from a newer copy.
 */
using System;

[Serializable]
public class GymObj {
	public string id;
	public string name;
	public string image;
	public int level;
	public long nextChallengeDate;
	public string gymOwnerSessionId;
	public AccountWalletMiniObj ownerAccount;

	public Axie trainer;
	public string trainerSkill;
	public string trainerConfig;
	public string trainerMetaId;
	public AccountItemObj trainerMetaAccountItem;
	public string gymTrainerPrimalEffectId;
	public string trainerPrimalEnchantKey;

	public GymBaseObj gymBaseObj;

	// Takes the owner and trainer of the same dojo freshly read from the server; a challenge lock set here stays.
	public void mergeWith(GymObj newGym) {
		name = newGym.name;
		image = newGym.image;
		gymOwnerSessionId = newGym.gymOwnerSessionId;
		ownerAccount = newGym.ownerAccount;
		trainer = newGym.trainer;
		trainerSkill = newGym.trainerSkill;
		trainerConfig = newGym.trainerConfig;
		trainerMetaId = newGym.trainerMetaId;
		trainerMetaAccountItem = newGym.trainerMetaAccountItem;
		gymTrainerPrimalEffectId = newGym.gymTrainerPrimalEffectId;
		trainerPrimalEnchantKey = newGym.trainerPrimalEnchantKey;
		// Max keeps the later lock date: a local 500 and a new 300 leave 500. id, level and
		// gymBaseObj are not merged and keep their cached values.
		nextChallengeDate = Math.Max(nextChallengeDate, newGym.nextChallengeDate);
	}
}
