-- The player's data that the C# asks for, and what it hands back: each value is kept in Profile.
Profile = Profile or {}

Profile.userLevel = Profile.userLevel or 1
-- The stages' info by id, as the server sends it: stage 1 plays phase 101 (its spawn table is
-- Xml/monster_spawn_groups_n_101) at its base strength; no stage follows it (nextId 0).
Profile.stages = Profile.stages or {
	["1"] = { phaseId = 101, fabricType = 1, nextId = 0, level = 1, maxGold = 1000, dropScore = 1000,
		scoreRatio = 1, hpDegree = 1, atkDegree = 1 },
}

function Profile.GetCurUserLevel()
	return Profile.userLevel
end

function Profile.GetStageInfo(stageId, battleType)
	return Profile.stages[stageId]
end

function Profile:GetFormationInfo()
	return self.formation
end

function Profile:GetPreviewFormationInfo()
	return self.previewFormation
end

-- Runs the battle screen's calls that BattleUI queued in a frame: "BattleUIController_SetHP" is
-- BattleUIController.SetHP.
function Profile.CallArray(names, args)
	for i = 1, #names do
		local module, name = string.match(names[i], "^([^_]+)_(.+)$")
		_G[module][name](table.unpack(args[i]))
	end
end

function Profile.GC()
	collectgarbage()
end

function Profile.AndroidHandleReturn()
	Profile.returnPressed = (Profile.returnPressed or 0) + 1
	print("[lua] Profile.AndroidHandleReturn")
end

-- Local notifications are sent.
function Profile.AndroidSendNotification()
	return 1
end

function Profile.GetEnergyRecoverTime()
	return Profile.energyRecoverTime
end

function Profile.GetFreeSummonRecoverTime()
	return Profile.freeSummonRecoverTime
end

function Profile.reLogin()
	Profile.reLogins = (Profile.reLogins or 0) + 1
	print("[lua] Profile.reLogin")
end
