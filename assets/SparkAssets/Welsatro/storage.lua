-- The login and loading screens: each function keeps in storage what the C# gives it and prints it.
storage = storage or {}

function storage.SetServers(servers)
	storage.servers = servers
	print("[lua] storage.SetServers: " .. #servers .. " server(s)")
end

function storage.SetLastServers(servers)
	storage.lastServers = servers
	print("[lua] storage.SetLastServers: " .. #servers .. " server(s)")
end

function storage.SetLogin(userName, server)
	storage.userName = userName
	storage.server = server
	print("[lua] storage.SetLogin: " .. tostring(userName))
end

function storage.ShowWaiting(waiting)
	storage.waiting = waiting
end

function storage.ShowAnounce(announce)
	storage.announce = announce
	print("[lua] storage.ShowAnounce: " .. announce)
end

function storage.ShowMessage(message, ...)
	storage.message = message
	print("[lua] storage.ShowMessage: " .. message)
end

function storage.SetLoadProcess(progress)
	storage.progress = progress
	print("[lua] storage.SetLoadProcess: " .. progress)
end

function storage.ShowLoading(loading)
	storage.loading = loading
end

-- On Wi-Fi the download starts at once; otherwise the tips wait for the player.
function storage.SetUpdateInfo(wifi, tips)
	storage.wifi = wifi
	storage.updateTips = tips
	print("[lua] storage.SetUpdateInfo: " .. tips)
	if wifi then
		LorroVia.Main.instance:StartDownloadAsset()
	end
end

function storage.ShowUpgradeInfo(info)
	storage.upgradeInfo = info
	print("[lua] storage.ShowUpgradeInfo: " .. info)
end

function storage.firstBattle()
	storage.firstBattles = (storage.firstBattles or 0) + 1
	print("[lua] storage.firstBattle")
end
