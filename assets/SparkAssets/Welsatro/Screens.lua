-- The screens that the C# screens and the guide ask about: which screen is open, the cells the
-- guide points at, the guide's progress and the player's flags. Each keeps what it is given.
Profile = Profile or {}

-- A screen is open while its table has an instance.
Profile.ui = Profile.ui or {}
-- The objects of the screens' lists the guide points at: "SummonCell", "FormationPetCell1", ...
Profile.cells = Profile.cells or {}
-- Flags of the player's state the guide waits on, by the name of their function.
Profile.flags = Profile.flags or {}
-- The systems not open yet, by id; every other one is open.
Profile.lockedSystems = Profile.lockedSystems or {}
-- The forced tutorial runs up to 15; past it only the free guides are left.
Profile.guideProcess = Profile.guideProcess or 16
Profile.freeGuides = Profile.freeGuides or {}
Profile.tipsShown = Profile.tipsShown or {}
-- The level each free guide's tip waits for.
Profile.tipLevels = Profile.tipLevels or {}

function Profile.GetUI(name)
	Profile.ui[name] = Profile.ui[name] or {}
	return Profile.ui[name]
end

local function open(name)
	Profile.GetUI(name).instance = {focus = true}
	print("[lua] open " .. name)
end

for _, name in ipairs{"SummonCell", "FormationPetCell", "ChoosePetListCellBtn", "PetSelectListCellBtn",
		"TaskListCellBtn", "StageGroupCellBtn", "VitalityListCellBtn", "PlantUIBtn", "AchieveCell",
		"FriendsCell", "SelectSpriteListCellBtn", "ShortCutCell", "ChallengeCell", "ArenaPlayer",
		"ActivityCellByName", "SignInUICell", "EndlessCellBtn", "DoubleStageCell"} do
	Profile["Get" .. name] = function(index)
		return Profile.cells[name .. (index or "")]
	end
end

for _, name in ipairs{"DrawUIAnimationStarted", "DrawUIAnimationOver", "DrawUIFreeDrawed",
		"VitalityAvilable", "IsInGardenMode", "IsInGarden", "LastBattleWin"} do
	Profile[name] = function()
		return Profile.flags[name] == true
	end
end

function Profile.IsActivityCellExist(name)
	return Profile.cells["ActivityCellByName" .. name] ~= nil
end

function Profile.IsSystemValid(id)
	return not Profile.lockedSystems[id]
end

function Profile.GetDesc(key)
	return Profile.descs and Profile.descs[key]
end

function Profile.GetGuideProcess()
	return Profile.guideProcess
end

function Profile.SetGuideProcess(process)
	Profile.guideProcess = process
	print("[lua] Profile.SetGuideProcess: " .. process)
end

-- The server keeps the progress as well; here it is only kept.
Profile.SetForceGuideProcessByRpc = Profile.SetGuideProcess

function Profile.SetFreeGuideProcessByRpc(process)
	Profile.freeGuideProcess = process
end

function Profile.SetFreeGuide(id, over)
	Profile.freeGuides[id] = over
end

function Profile.GetGuideStatus()
	return Profile.guideStatus
end

function Profile.showTipsLevelReached(id)
	local level = Profile.tipLevels[id] or 1
	return Profile.userLevel >= level and not Profile.tipsShown[id], level
end

function Profile.SetTipsAlreadyShow(id)
	Profile.tipsShown[id] = true
end

function Profile.ResetTipsAlreadyShow()
	Profile.tipsShown = {}
end

-- The main screen: where it has scrolled, and the screen each building opens.
Profile.MainUI = Profile.MainUI or {}
Profile.MainUI.screens = {
	zhaohuanjingling = "SummonUI", gonghui = "GuildUI", jingling = "PetUI", jiayuan = "HomeUI",
	huishou = "RecycleUI", xiaoniaoxueyuan = "SchoolUI", xiaoniaoshangdian = "ShopUI", xilian = "RefineUI",
}

function Profile.MainUI.OpenUI(building)
	Profile.MainUI.opened = building
	open(Profile.MainUI.screens[building] or building)
end

-- The main screen is shown: start-up is over, and each building shows whether its system is open.
function Profile.ShowMainUI()
	Profile.GetUI("MainUI").instance = Profile
	LorroVia.Main.instance.InitGameOver = true
	LorroVia.MainUIController.instance:RefreshElements()
	print("[lua] open MainUI")
end

function Profile.GetMainWorldTitle()
	return Profile.mainWorldTitle
end

function Profile.ScrollUI(offset)
	Profile.MainUI.offset = offset
end

function Profile.HomeTownChecked()
	Profile.homeTownChecked = true
end

function Profile.ComposeChecked()
	Profile.composeChecked = true
end

function Profile.TryShowCompose()
	Profile.composeShown = true
end

function Profile.HideMainUIEffect()
	Profile.MainUI.effectHidden = true
end

-- The stage select: where it has scrolled, and its lock screen.
function Profile.ScrollStageUI(offset)
	Profile.stageOffset = offset
end

function Profile.showStageLockUI()
	open("StageLockUI")
end

function Profile.SetStageChapter(chapter)
	Profile.stageChapter = chapter
end

-- The jumps the guide asks of the screens' lists: the cell it names is the one kept.
for _, name in ipairs{"SummonJumpToGodSummonCell", "ShortCutJumpToCell", "ActivityJumpToCellByName",
		"RefreshActivityUI", "SetRecycleUIToPet", "DisableDrawDiamond"} do
	Profile[name] = function(target)
		Profile.lastJump = name .. (target or "")
	end
end
