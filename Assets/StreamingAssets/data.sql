-- The data database (config tables): one table per config class of the same name, columns as the
-- class reads them. The program makes data.db from this file, encrypted with
-- CommonConstants.PASSWORD, the first time it opens the database and finds no file.
BEGIN;
CREATE TABLE Achivement ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "param1" INTEGER DEFAULT 0, "param2" INTEGER DEFAULT 0, "unlock_id" INTEGER DEFAULT 0, "title" TEXT DEFAULT '', "desc" TEXT DEFAULT '', "icon" TEXT DEFAULT '', "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0);
CREATE TABLE ActorLevel ("id" INTEGER DEFAULT 0, "lv" INTEGER DEFAULT 0, "ep" INTEGER DEFAULT 0, "atk" INTEGER DEFAULT 0, "hp" INTEGER DEFAULT 0, "def" INTEGER DEFAULT 0);
CREATE TABLE ActorUpgrade ("id" INTEGER DEFAULT 0, "exp" INTEGER DEFAULT 0, "ep" INTEGER DEFAULT 0);
CREATE TABLE AiOfflineConfig ("id" INTEGER DEFAULT 0, "fAvoidGrenadeReactionTime" FLOAT DEFAULT 0, "fAvoidGrenadeProbability" FLOAT DEFAULT 0, "fAvoidRocketReactionTime" FLOAT DEFAULT 0, "fAvoidRocketProbability" FLOAT DEFAULT 0, "fAvoidAimingReactionTime" FLOAT DEFAULT 0, "fAvoidAimingProbability" FLOAT DEFAULT 0, "fSeekEnemyTime" FLOAT DEFAULT 0, "fAvoidShootReactionTime" FLOAT DEFAULT 0, "fAvoidShootProbability" FLOAT DEFAULT 0, "fAimmingTime" FLOAT DEFAULT 0, "fCrouchTimeMin" FLOAT DEFAULT 0, "fCrouchTimeMax" FLOAT DEFAULT 0, "iMinBulletNum" INTEGER DEFAULT 0, "fShootingAccuracy" FLOAT DEFAULT 0, "fHeadShootRate" FLOAT DEFAULT 0, "fHealth1Pre" FLOAT DEFAULT 0, "fHealth2Pre" FLOAT DEFAULT 0, "fHealth3Pre" FLOAT DEFAULT 0, "fEnemyLowHealthPre" FLOAT DEFAULT 0, "fThrowGrenadeInterval" INTEGER DEFAULT 0, "fLaunchRocketInterval" INTEGER DEFAULT 0, "iMinELO" INTEGER DEFAULT 0);
CREATE TABLE Announcement ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "title" TEXT DEFAULT '', "hot" TEXT DEFAULT '', "icon" INTEGER DEFAULT 0, "content" TEXT DEFAULT '', "gotype" INTEGER DEFAULT 0);
CREATE TABLE ArmyRankLevel ("id" INTEGER DEFAULT 0, "xp" INTEGER DEFAULT 0, "name" TEXT DEFAULT '');
CREATE TABLE BattlePrepareCfg ("id" INTEGER DEFAULT 0, "goods_count" INTEGER DEFAULT 0, "goods_1" INTEGER DEFAULT 0, "goods_2" INTEGER DEFAULT 0, "goods_3" INTEGER DEFAULT 0, "goods_4" INTEGER DEFAULT 0, "goods_5" INTEGER DEFAULT 0, "goods_6" INTEGER DEFAULT 0);
CREATE TABLE BlessItem ("id" INTEGER DEFAULT 0, "scope" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '', "buff_id" INTEGER DEFAULT 0, "target" INTEGER DEFAULT 0);
CREATE TABLE BotAIConfig ("id" INTEGER DEFAULT 0, "fAvoidGrenadeReactionTime" FLOAT DEFAULT 0, "fAvoidGrenadeProbability" FLOAT DEFAULT 0, "fAvoidRocketReactionTime" FLOAT DEFAULT 0, "fAvoidRocketProbability" FLOAT DEFAULT 0, "fAvoidAimingReactionTime" FLOAT DEFAULT 0, "fAvoidAimingProbability" FLOAT DEFAULT 0, "fSeekEnemyTime" FLOAT DEFAULT 0, "fAvoidShootReactionTime" FLOAT DEFAULT 0, "fAvoidShootProbability" FLOAT DEFAULT 0, "fAimmingTime" FLOAT DEFAULT 0, "fPlayerStandMaxTime" FLOAT DEFAULT 0, "fPlayerCrouchMaxTime" FLOAT DEFAULT 0, "fCycleUseSkillInterval" FLOAT DEFAULT 0, "fFirstUseSkillInterval" FLOAT DEFAULT 0, "fCrouchTimeMin" FLOAT DEFAULT 0, "fCrouchTimeMax" FLOAT DEFAULT 0, "fShootingTime" FLOAT DEFAULT 0, "fThrowGrenadeInterval" FLOAT DEFAULT 0, "fLaunchRocketInterval" FLOAT DEFAULT 0, "fSeekAttackBunkerInterval" FLOAT DEFAULT 0, "fFireInterval" FLOAT DEFAULT 0, "fStopFireInterval" FLOAT DEFAULT 0);
CREATE TABLE BotBase ("id" INTEGER DEFAULT 0, "iLevel" INTEGER DEFAULT 0, "szPrefabPath" TEXT DEFAULT '', "iUnitType" INTEGER DEFAULT 0, "szDisplayName" TEXT DEFAULT '', "szTitle" TEXT DEFAULT '', "iAttrType" INTEGER DEFAULT 0, "iAIID" INTEGER DEFAULT 0, "fMoveSpeed" FLOAT DEFAULT 0, "iMainWeaponResId" INTEGER DEFAULT 0, "fHealthFactor" FLOAT DEFAULT 0, "fDamageFactor" FLOAT DEFAULT 0, "fHitRateFactor" FLOAT DEFAULT 0, "fSkillPowerFactor" FLOAT DEFAULT 0, "fRewardScoreFactor" FLOAT DEFAULT 0, "fRewardGoldFactor" FLOAT DEFAULT 0, "fRewardDiamondFactor" FLOAT DEFAULT 0, "iTag" INTEGER DEFAULT 0, "szRoute" TEXT DEFAULT '', "szActionAttackPos" TEXT DEFAULT '', "iIsShowCamera" INTEGER DEFAULT 0, "fShowCameraTime" FLOAT DEFAULT 0, "iPlaySpawnAnim" INTEGER DEFAULT 0, "fSpawnAnimDuration" FLOAT DEFAULT 0, "szIconID" TEXT DEFAULT '', "szHeadIconID" TEXT DEFAULT '', "iDropItemTableID" INTEGER DEFAULT 0, "fHateValue4Mercenary" FLOAT DEFAULT 0, "iSkillType" INTEGER DEFAULT 0, "iSkillID" INTEGER DEFAULT 0, "iSkillWeight" INTEGER DEFAULT 0, "iSkillType1" INTEGER DEFAULT 0, "iSkillID1" INTEGER DEFAULT 0, "iSkillWeight1" INTEGER DEFAULT 0, "iSkillType2" INTEGER DEFAULT 0, "iSkillID2" INTEGER DEFAULT 0, "iSkillWeight2" INTEGER DEFAULT 0, "iSkillType3" INTEGER DEFAULT 0, "iSkillID3" INTEGER DEFAULT 0, "iSkillWeight3" INTEGER DEFAULT 0, "iStrickType" INTEGER DEFAULT 0, "iStrickValue" INTEGER DEFAULT 0, "iStrickValueFactor" FLOAT DEFAULT 0, "iStrickDamageFactor" FLOAT DEFAULT 0, "iStrickDuration" FLOAT DEFAULT 0);
CREATE TABLE BotProp ("id" INTEGER DEFAULT 0, "fBaseHP" FLOAT DEFAULT 0, "fGrowHP" FLOAT DEFAULT 0, "fBaseDamage" FLOAT DEFAULT 0, "fGrowDamage" FLOAT DEFAULT 0, "fBaseArmor" FLOAT DEFAULT 0, "fGrowArmor" FLOAT DEFAULT 0, "fBaseSkillDamage" FLOAT DEFAULT 0, "fGrowSkillDamage" FLOAT DEFAULT 0, "fHitPercent" FLOAT DEFAULT 0, "fDamagePercent" FLOAT DEFAULT 0, "fEnergyFactor" FLOAT DEFAULT 0);
CREATE TABLE BunkerConfig ("id" INTEGER DEFAULT 0, "iPlayerBunkerHP" INTEGER DEFAULT 0, "iEnemyBunkerHP" INTEGER DEFAULT 0, "iBarrelHP" INTEGER DEFAULT 0, "iBarrelDemage" INTEGER DEFAULT 0);
CREATE TABLE Challenge ("id" INTEGER DEFAULT 0, "chlg_gold" INTEGER DEFAULT 0, "gold" INTEGER DEFAULT 0, "grade" INTEGER DEFAULT 0, "level_1" INTEGER DEFAULT 0, "chance_1" INTEGER DEFAULT 0, "special_1" INTEGER DEFAULT 0, "level_2" INTEGER DEFAULT 0, "chance_2" INTEGER DEFAULT 0, "special_2" INTEGER DEFAULT 0, "level_3" INTEGER DEFAULT 0, "chance_3" INTEGER DEFAULT 0, "special_3" INTEGER DEFAULT 0, "level_4" INTEGER DEFAULT 0, "chance_4" INTEGER DEFAULT 0, "special_4" INTEGER DEFAULT 0, "level_5" INTEGER DEFAULT 0, "chance_5" INTEGER DEFAULT 0, "special_5" INTEGER DEFAULT 0, "level_6" INTEGER DEFAULT 0, "chance_6" INTEGER DEFAULT 0, "special_6" INTEGER DEFAULT 0, "level_7" INTEGER DEFAULT 0, "chance_7" INTEGER DEFAULT 0, "special_7" INTEGER DEFAULT 0);
CREATE TABLE ChallengeDropCfg ("id" INTEGER DEFAULT 0, "fProbability" FLOAT DEFAULT 0, "iDropTypeNum" INTEGER DEFAULT 0, "iItemType1" INTEGER DEFAULT 0, "iItemID1" INTEGER DEFAULT 0, "iRevID1" INTEGER DEFAULT 0, "iItemWeight1" INTEGER DEFAULT 0, "iItemType2" INTEGER DEFAULT 0, "iItemID2" INTEGER DEFAULT 0, "iRevID2" INTEGER DEFAULT 0, "iItemWeight2" INTEGER DEFAULT 0, "iItemType3" INTEGER DEFAULT 0, "iItemID3" INTEGER DEFAULT 0, "iRevID3" INTEGER DEFAULT 0, "iItemWeight3" INTEGER DEFAULT 0, "iItemType4" INTEGER DEFAULT 0, "iItemID4" INTEGER DEFAULT 0, "iRevID4" INTEGER DEFAULT 0, "iItemWeight4" INTEGER DEFAULT 0, "iItemType5" INTEGER DEFAULT 0, "iItemID5" INTEGER DEFAULT 0, "iRevID5" INTEGER DEFAULT 0, "iItemWeight5" INTEGER DEFAULT 0, "iItemType6" INTEGER DEFAULT 0, "iItemID6" INTEGER DEFAULT 0, "iRevID6" INTEGER DEFAULT 0, "iItemWeight6" INTEGER DEFAULT 0, "iItemType7" INTEGER DEFAULT 0, "iItemID7" INTEGER DEFAULT 0, "iRevID7" INTEGER DEFAULT 0, "iItemWeight7" INTEGER DEFAULT 0, "iItemType8" INTEGER DEFAULT 0, "iItemID8" INTEGER DEFAULT 0, "iRevID8" INTEGER DEFAULT 0, "iItemWeight8" INTEGER DEFAULT 0, "iItemType9" INTEGER DEFAULT 0, "iItemID9" INTEGER DEFAULT 0, "iRevID9" INTEGER DEFAULT 0, "iItemWeight9" INTEGER DEFAULT 0, "iItemType10" INTEGER DEFAULT 0, "iItemID10" INTEGER DEFAULT 0, "iRevID10" INTEGER DEFAULT 0, "iItemWeight10" INTEGER DEFAULT 0);
CREATE TABLE ChallengeLevel ("id" INTEGER DEFAULT 0, "scene_id" INTEGER DEFAULT 0, "lv_bunker" INTEGER DEFAULT 0, "levelType" INTEGER DEFAULT 0, "duration_factor" INTEGER DEFAULT 0, "min_duration" INTEGER DEFAULT 0, "max_duration" INTEGER DEFAULT 0, "pkg1" INTEGER DEFAULT 0, "pkg2" INTEGER DEFAULT 0, "pkg3" INTEGER DEFAULT 0, "pkg4" INTEGER DEFAULT 0, "pkg5" INTEGER DEFAULT 0, "pkg6" INTEGER DEFAULT 0, "scenename" TEXT DEFAULT '');
CREATE TABLE Chapter ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "lock_tip" TEXT DEFAULT '');
CREATE TABLE DailyPurchaseItemPkg ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "count" INTEGER DEFAULT 0);
CREATE TABLE DailyPurchaseItemWeight ("id" INTEGER DEFAULT 0, "pkg_id" INTEGER DEFAULT 0);
CREATE TABLE DailyTask ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "series" INTEGER DEFAULT 0, "degree" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "description" TEXT DEFAULT '', "icon" TEXT DEFAULT '', "unlock_lv" INTEGER DEFAULT 0, "unlock_stage" INTEGER DEFAULT 0, "param1" INTEGER DEFAULT 0, "param2" INTEGER DEFAULT 0, "param3" INTEGER DEFAULT 0, "progress_type" INTEGER DEFAULT 0, "award_count" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "shour" INTEGER DEFAULT 0, "ehour" INTEGER DEFAULT 0);
CREATE TABLE Decoration ("id" INTEGER DEFAULT 0, "sub_type" INTEGER DEFAULT 0, "icon" TEXT DEFAULT '');
CREATE TABLE DropGuide ("id" INTEGER DEFAULT 0, "sl1" INTEGER DEFAULT 0, "sl2" INTEGER DEFAULT 0, "sl3" INTEGER DEFAULT 0, "sl4" INTEGER DEFAULT 0, "sl5" INTEGER DEFAULT 0, "sl6" INTEGER DEFAULT 0);
CREATE TABLE EpBuy ("id" INTEGER DEFAULT 0, "diamond" INTEGER DEFAULT 0, "ep" INTEGER DEFAULT 0);
CREATE TABLE EquipmentLevel ("id" INTEGER DEFAULT 0, "user_type" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "lv" INTEGER DEFAULT 0, "hp" INTEGER DEFAULT 0, "def" FLOAT DEFAULT 0, "crit" FLOAT DEFAULT 0, "reload_speed" FLOAT DEFAULT 0, "prop_cold" FLOAT DEFAULT 0, "prop_strength" INTEGER DEFAULT 0, "move_speed" FLOAT DEFAULT 0, "hit_ratio" FLOAT DEFAULT 0, "hurt_avoid" FLOAT DEFAULT 0, "atk_interval" FLOAT DEFAULT 0);
CREATE TABLE EquipmentUpgrade ("id" INTEGER DEFAULT 0, "user_type" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "lv" INTEGER DEFAULT 0, "cost_gold" INTEGER DEFAULT 0, "cost_diamond" INTEGER DEFAULT 0, "need_w" INTEGER DEFAULT 0, "need_g" INTEGER DEFAULT 0, "need_b" INTEGER DEFAULT 0, "need_p" INTEGER DEFAULT 0, "need_o" INTEGER DEFAULT 0, "mat_id_w" INTEGER DEFAULT 0, "mat_id_g" INTEGER DEFAULT 0, "mat_id_b" INTEGER DEFAULT 0, "mat_id_p" INTEGER DEFAULT 0, "mat_id_o" INTEGER DEFAULT 0);
CREATE TABLE EventGroup ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "sort" INTEGER DEFAULT 0, "stime" INTEGER DEFAULT 0, "etime" INTEGER DEFAULT 0, "special" INTEGER DEFAULT 0, "disp_type" INTEGER DEFAULT 0, "disp_date" TEXT DEFAULT '', "tag_time" INTEGER DEFAULT 0, "tag_txt" TEXT DEFAULT '', "tag_color" INTEGER DEFAULT 0, "adv" TEXT DEFAULT '', "txt1" TEXT DEFAULT '', "go_type" INTEGER DEFAULT 0, "go_txt" TEXT DEFAULT '');
CREATE TABLE EventItem ("id" INTEGER DEFAULT 0, "gid" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "go_type" INTEGER DEFAULT 0, "go_txt" TEXT DEFAULT '', "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0);
CREATE TABLE FragmentCompose ("id" INTEGER DEFAULT 0, "source_id" INTEGER DEFAULT 0, "target_id" INTEGER DEFAULT 0, "rev_id" INTEGER DEFAULT 0, "count" INTEGER DEFAULT 0);
CREATE TABLE GachaPkg ("id" INTEGER DEFAULT 0, "purchase_item_id" INTEGER DEFAULT 0);
CREATE TABLE GachaPkgItem ("id" INTEGER DEFAULT 0, "spkg_id" INTEGER DEFAULT 0, "prop_id" INTEGER DEFAULT 0);
CREATE TABLE GachaSubPkg ("id" INTEGER DEFAULT 0, "pkg_id" INTEGER DEFAULT 0, "spkg_id" INTEGER DEFAULT 0);
CREATE TABLE GoldBuy ("id" INTEGER DEFAULT 0, "diamond" INTEGER DEFAULT 0, "gold" INTEGER DEFAULT 0);
CREATE TABLE GoldBuyCrit ("id" INTEGER DEFAULT 0, "crit" INTEGER DEFAULT 0);
CREATE TABLE GveStage ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "desc" TEXT DEFAULT '', "mode" INTEGER DEFAULT 0, "unlock_lv" INTEGER DEFAULT 0, "pre_stage" INTEGER DEFAULT 0, "ep" INTEGER DEFAULT 0);
CREATE TABLE GveStageLevel ("id" INTEGER DEFAULT 0, "stage_id" INTEGER DEFAULT 0, "no" INTEGER DEFAULT 0, "scene" TEXT DEFAULT '', "award1" INTEGER DEFAULT 0, "award2" INTEGER DEFAULT 0, "award3" INTEGER DEFAULT 0, "award4" INTEGER DEFAULT 0, "award5" INTEGER DEFAULT 0, "award6" INTEGER DEFAULT 0, "award7" INTEGER DEFAULT 0, "award8" INTEGER DEFAULT 0, "award9" INTEGER DEFAULT 0, "award10" INTEGER DEFAULT 0);
CREATE TABLE LansquenetInfo ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "skill_name" TEXT DEFAULT '', "skill_desc" TEXT DEFAULT '', "status" INTEGER DEFAULT 0, "lans_type" INTEGER DEFAULT 0, "weapon_type" INTEGER DEFAULT 0, "star_max" INTEGER DEFAULT 0, "hp" INTEGER DEFAULT 0, "hp_growth" INTEGER DEFAULT 0, "atk" INTEGER DEFAULT 0, "atk_factor" FLOAT DEFAULT 0, "def" FLOAT DEFAULT 0, "crit" FLOAT DEFAULT 0, "crit_growth" FLOAT DEFAULT 0, "dodge" FLOAT DEFAULT 0, "dodge_growth" FLOAT DEFAULT 0, "hit_ratio" FLOAT DEFAULT 0, "hit_ratio_growth" FLOAT DEFAULT 0, "move_speed" FLOAT DEFAULT 0, "move_speed_growth" FLOAT DEFAULT 0, "reload_speed" FLOAT DEFAULT 0, "reload_speed_growth" FLOAT DEFAULT 0, "atk_interval" FLOAT DEFAULT 0, "atk_interval_growth" FLOAT DEFAULT 0, "aim_time" FLOAT DEFAULT 0, "aim_time_growth" FLOAT DEFAULT 0, "stop_fire" FLOAT DEFAULT 0, "stop_fire_growth" FLOAT DEFAULT 0, "avoid_skill" FLOAT DEFAULT 0, "avoid_skill_growth" FLOAT DEFAULT 0);
CREATE TABLE LansquenetSkill ("id" INTEGER DEFAULT 0, "skill_id" INTEGER DEFAULT 0, "star" INTEGER DEFAULT 0, "can_cast" INTEGER DEFAULT 0, "param1_type" INTEGER DEFAULT 0, "param1" FLOAT DEFAULT 0, "param2" FLOAT DEFAULT 0, "param3" FLOAT DEFAULT 0);
CREATE TABLE LansquenetStarLv ("id" INTEGER DEFAULT 0, "lan_id" INTEGER DEFAULT 0, "star_lv" INTEGER DEFAULT 0, "growth_factor" FLOAT DEFAULT 0, "hp" INTEGER DEFAULT 0, "def" FLOAT DEFAULT 0, "crit" FLOAT DEFAULT 0, "hit_ratio" FLOAT DEFAULT 0, "hurt_avoid" FLOAT DEFAULT 0, "move_speed" FLOAT DEFAULT 0, "reload_speed" FLOAT DEFAULT 0, "atk_interval" FLOAT DEFAULT 0, "skill_avoid" FLOAT DEFAULT 0);
CREATE TABLE LansquenetStarUpgrade ("id" INTEGER DEFAULT 0, "need_lv_max" INTEGER DEFAULT 0, "star_color" INTEGER DEFAULT 0, "need_mat_star" INTEGER DEFAULT 0, "need_mat_num" INTEGER DEFAULT 0, "cost_diamond" INTEGER DEFAULT 0, "cost_gold" INTEGER DEFAULT 0);
CREATE TABLE LansquenetUnlock ("id" INTEGER DEFAULT 0, "unlock_lv" INTEGER DEFAULT 0, "unlock_vip" INTEGER DEFAULT 0);
CREATE TABLE LansquenetUpgrade ("id" INTEGER DEFAULT 0, "exp" INTEGER DEFAULT 0, "total_exp" INTEGER DEFAULT 0, "diamond" INTEGER DEFAULT 0);
CREATE TABLE LevelResult ("id" INTEGER DEFAULT 0, "level_id" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '', "type" INTEGER DEFAULT 0, "param1" INTEGER DEFAULT 0, "param2" INTEGER DEFAULT 0, "score" INTEGER DEFAULT 0, "exp" INTEGER DEFAULT 0, "gold" INTEGER DEFAULT 0, "ctype" INTEGER DEFAULT 0);
CREATE TABLE LeveLScore ("id" INTEGER DEFAULT 0, "iSoldierLevel" INTEGER DEFAULT 0, "fKilledScore" INTEGER DEFAULT 0, "fShootHeadScore" INTEGER DEFAULT 0, "fMultiKilledScore" INTEGER DEFAULT 0);
CREATE TABLE LoadTip ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '');
CREATE TABLE LootItem ("id" INTEGER DEFAULT 0, "pkg_id" INTEGER DEFAULT 0, "item_id" INTEGER DEFAULT 0, "item_rev_id" INTEGER DEFAULT 0, "min" INTEGER DEFAULT 0, "max" INTEGER DEFAULT 0, "mode" INTEGER DEFAULT 0, "chance" INTEGER DEFAULT 0, "name" TEXT DEFAULT '');
CREATE TABLE MainTask ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "description" TEXT DEFAULT '', "icon" TEXT DEFAULT '', "unlock_lv" INTEGER DEFAULT 0, "unlock_stage" INTEGER DEFAULT 0, "param1" INTEGER DEFAULT 0, "param2" INTEGER DEFAULT 0, "param3" INTEGER DEFAULT 0, "award_count" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0);
CREATE TABLE NewbieSignAward ("id" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item4_id" INTEGER DEFAULT 0, "item4_num" INTEGER DEFAULT 0, "item4_rev_id" INTEGER DEFAULT 0, "item5_id" INTEGER DEFAULT 0, "item5_num" INTEGER DEFAULT 0, "item5_rev_id" INTEGER DEFAULT 0, "item6_id" INTEGER DEFAULT 0, "item6_num" INTEGER DEFAULT 0, "item6_rev_id" INTEGER DEFAULT 0);
CREATE TABLE NewbieTask ("id" INTEGER DEFAULT 0, "task1" INTEGER DEFAULT 0, "task2" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0);
CREATE TABLE NewbieTaskItem ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '', "param1" INTEGER DEFAULT 0, "param2" INTEGER DEFAULT 0);
CREATE TABLE PropLimit ("id" INTEGER DEFAULT 0, "chlg_limit" INTEGER DEFAULT 0, "pvp_limit" INTEGER DEFAULT 0, "pve_limit" INTEGER DEFAULT 0, "pve_h_limit" INTEGER DEFAULT 0, "pve_n_limit" INTEGER DEFAULT 0, "gve_limit" INTEGER DEFAULT 0, "gve_h_limit" INTEGER DEFAULT 0, "gve_n_limit" INTEGER DEFAULT 0, "gve_x_limit" INTEGER DEFAULT 0);
CREATE TABLE Props ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "type" INTEGER DEFAULT 0, "tname" TEXT DEFAULT '', "sub_type" INTEGER DEFAULT 0, "stname" TEXT DEFAULT '', "price" INTEGER DEFAULT 0, "exp" INTEGER DEFAULT 0, "icon" TEXT DEFAULT '', "icon_special" TEXT DEFAULT '', "color" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '', "condition" INTEGER DEFAULT 0);
CREATE TABLE PropsRev ("id" INTEGER DEFAULT 0, "star" INTEGER DEFAULT 0, "appraise" INTEGER DEFAULT 0, "level" INTEGER DEFAULT 0, "widget_level" INTEGER DEFAULT 0, "lease" INTEGER DEFAULT 0, "bIsDisableUpgrade" INTEGER DEFAULT 0, "bIsDisablePromote" INTEGER DEFAULT 0, "bIsDisableUpgradePart" INTEGER DEFAULT 0, "bIsDisableAsMaterial" INTEGER DEFAULT 0, "bIsDisableSell" INTEGER DEFAULT 0, "bIsDisableMaxAttrInShop" INTEGER DEFAULT 0);
CREATE TABLE PurchaseItem ("id" INTEGER DEFAULT 0, "store_type" INTEGER DEFAULT 0, "shop_type" INTEGER DEFAULT 0, "limit" INTEGER DEFAULT 0, "start" INTEGER DEFAULT 0, "end" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "desc" TEXT DEFAULT '', "icon" TEXT DEFAULT '', "discount" FLOAT DEFAULT 0, "mutex" INTEGER DEFAULT 0, "order" INTEGER DEFAULT 0, "price_type" INTEGER DEFAULT 0, "price" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item4_id" INTEGER DEFAULT 0, "item4_num" INTEGER DEFAULT 0, "item4_rev_id" INTEGER DEFAULT 0, "item5_id" INTEGER DEFAULT 0, "item5_num" INTEGER DEFAULT 0, "item5_rev_id" INTEGER DEFAULT 0, "item6_id" INTEGER DEFAULT 0, "item6_num" INTEGER DEFAULT 0, "item6_rev_id" INTEGER DEFAULT 0);
CREATE TABLE Pvp1v1BotConfig ("id" INTEGER DEFAULT 0, "rate" INTEGER DEFAULT 0, "pvp_lvl_1" INTEGER DEFAULT 0, "pvp_lvl_2" INTEGER DEFAULT 0, "pvp_lvl_3" INTEGER DEFAULT 0, "pvp_lvl_4" INTEGER DEFAULT 0, "pvp_lvl_5" INTEGER DEFAULT 0, "pvp_lvl_6" INTEGER DEFAULT 0);
CREATE TABLE PvpBalance ("id" INTEGER DEFAULT 0, "hp_base" INTEGER DEFAULT 0, "hp_factor" FLOAT DEFAULT 0, "type_1" FLOAT DEFAULT 0, "type_2" FLOAT DEFAULT 0, "type_3" FLOAT DEFAULT 0, "type_4" FLOAT DEFAULT 0, "quality_1" FLOAT DEFAULT 0, "quality_2" FLOAT DEFAULT 0, "quality_3" FLOAT DEFAULT 0, "quality_4" FLOAT DEFAULT 0, "quality_5" FLOAT DEFAULT 0, "quality_6" FLOAT DEFAULT 0, "quality_7" FLOAT DEFAULT 0, "quality_8" FLOAT DEFAULT 0, "quality_9" FLOAT DEFAULT 0, "quality_10" FLOAT DEFAULT 0);
CREATE TABLE PvpRankLevel ("id" INTEGER DEFAULT 0, "score" INTEGER DEFAULT 0, "ladder_xp_limit" INTEGER DEFAULT 0, "rank_xp_limit" INTEGER DEFAULT 0, "pvpgold_match_limit" INTEGER DEFAULT 0, "reward_match_limit" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "xp_promote" FLOAT DEFAULT 0);
CREATE TABLE RankAward ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "start" INTEGER DEFAULT 0, "end" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item4_id" INTEGER DEFAULT 0, "item4_num" INTEGER DEFAULT 0, "item4_rev_id" INTEGER DEFAULT 0);
CREATE TABLE Recharge ("id" INTEGER DEFAULT 0, "price" FLOAT DEFAULT 0, "group" INTEGER DEFAULT 0, "diamond" INTEGER DEFAULT 0, "app_store" TEXT DEFAULT '', "google_play" TEXT DEFAULT '');
CREATE TABLE ReSignConfig ("id" INTEGER DEFAULT 0, "price_type" INTEGER DEFAULT 0, "price_num" INTEGER DEFAULT 0);
CREATE TABLE RevivalNeeds ("id" INTEGER DEFAULT 0, "times" INTEGER DEFAULT 0, "price" INTEGER DEFAULT 0);
CREATE TABLE ShopRefresh ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "count" INTEGER DEFAULT 0, "price_type" INTEGER DEFAULT 0, "price" INTEGER DEFAULT 0);
CREATE TABLE SignAccAward ("id" INTEGER DEFAULT 0, "days" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item4_id" INTEGER DEFAULT 0, "item4_num" INTEGER DEFAULT 0, "item4_rev_id" INTEGER DEFAULT 0, "item5_id" INTEGER DEFAULT 0, "item5_num" INTEGER DEFAULT 0, "item5_rev_id" INTEGER DEFAULT 0);
CREATE TABLE SignAward ("id" INTEGER DEFAULT 0, "month" INTEGER DEFAULT 0, "days" INTEGER DEFAULT 0, "item_id" INTEGER DEFAULT 0, "item_num" INTEGER DEFAULT 0, "item_rev_id" INTEGER DEFAULT 0, "vip" INTEGER DEFAULT 0, "x" INTEGER DEFAULT 0);
CREATE TABLE SkillBase ("id" INTEGER DEFAULT 0, "szPrefab" TEXT DEFAULT '', "szIconName" TEXT DEFAULT '', "iItemResId" INTEGER DEFAULT 0, "fInitCoolDown" FLOAT DEFAULT 0, "fCoolDown" FLOAT DEFAULT 0, "fDuration" FLOAT DEFAULT 0, "iPlayerBaseDamage" INTEGER DEFAULT 0, "fPlayerSkillFactor" FLOAT DEFAULT 0, "iLansquenetBaseDamage" INTEGER DEFAULT 0, "fLansquenetSkillFactor" FLOAT DEFAULT 0, "iEnemyBaseDamage" INTEGER DEFAULT 0, "fEnemySkillFactor" FLOAT DEFAULT 0, "fKillCommonSolider" FLOAT DEFAULT 0, "fKillEliteSolider" FLOAT DEFAULT 0, "fKillBossSolider" FLOAT DEFAULT 0, "iUnlimitedCase" INTEGER DEFAULT 0, "iCallUnitEventID" INTEGER DEFAULT 0, "fCallUnitEventDelayTime" FLOAT DEFAULT 0, "fSkillRange" FLOAT DEFAULT 0, "fSkillDamageRange" FLOAT DEFAULT 0, "fSkillDamageAngle" FLOAT DEFAULT 0, "fStayTime" FLOAT DEFAULT 0, "fTick" FLOAT DEFAULT 0, "multi_attack" INTEGER DEFAULT 0, "bulletId" INTEGER DEFAULT 0, "weaponId" INTEGER DEFAULT 0, "skill_attribute" INTEGER DEFAULT 0, "skill_attribute_factor" INTEGER DEFAULT 0);
CREATE TABLE Stage ("id" INTEGER DEFAULT 0, "chapter_id" INTEGER DEFAULT 0, "no" INTEGER DEFAULT 0, "is_elite" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "desc" TEXT DEFAULT '', "icon" TEXT DEFAULT '', "mode_enter" INTEGER DEFAULT 0, "mode_leave" INTEGER DEFAULT 0);
CREATE TABLE StageLevel ("id" INTEGER DEFAULT 0, "level_id" INTEGER DEFAULT 0, "chapter_id" INTEGER DEFAULT 0, "stage_no" INTEGER DEFAULT 0, "is_elite" INTEGER DEFAULT 0, "level" INTEGER DEFAULT 0, "series_id" INTEGER DEFAULT 0, "scene_name" TEXT DEFAULT '', "req_stage_level_id" INTEGER DEFAULT 0, "req_lv" INTEGER DEFAULT 0, "req_star" INTEGER DEFAULT 0, "mode_lv" INTEGER DEFAULT 0, "lv_bunker" INTEGER DEFAULT 0, "ep" INTEGER DEFAULT 0, "power" INTEGER DEFAULT 0, "fire" INTEGER DEFAULT 0, "mode_enter" INTEGER DEFAULT 0, "mode_leave" INTEGER DEFAULT 0, "gold_base" INTEGER DEFAULT 0, "gold_base_mk" INTEGER DEFAULT 0, "gold_mk" INTEGER DEFAULT 0, "gold_hs" INTEGER DEFAULT 0, "gold_max" INTEGER DEFAULT 0, "score_base" INTEGER DEFAULT 0, "score_base_mk" INTEGER DEFAULT 0, "score_mk" INTEGER DEFAULT 0, "score_hs" INTEGER DEFAULT 0, "score_time" INTEGER DEFAULT 0, "time_min" INTEGER DEFAULT 0, "time_max" INTEGER DEFAULT 0, "times" INTEGER DEFAULT 0, "reset_diamond" INTEGER DEFAULT 0, "tickets" INTEGER DEFAULT 0, "award1" TEXT DEFAULT '', "award2" TEXT DEFAULT '', "award3" TEXT DEFAULT '', "award4" TEXT DEFAULT '', "award5" TEXT DEFAULT '', "award6" TEXT DEFAULT '', "pkg1" INTEGER DEFAULT 0, "pkg2" INTEGER DEFAULT 0, "pkg3" INTEGER DEFAULT 0, "pkg4" INTEGER DEFAULT 0, "pkg5" INTEGER DEFAULT 0, "pkg6" INTEGER DEFAULT 0);
CREATE TABLE StoreWeaponPreview ("id" INTEGER DEFAULT 0, "color" INTEGER DEFAULT 0, "weapon_id" INTEGER DEFAULT 0);
CREATE TABLE VehicleBase ("id" INTEGER DEFAULT 0, "fBaseSpeed" FLOAT DEFAULT 0, "fGrowSpeed" FLOAT DEFAULT 0, "iBaseHP" INTEGER DEFAULT 0, "iGrowHP" INTEGER DEFAULT 0, "iBaseDamage" INTEGER DEFAULT 0, "iGrowDamage" INTEGER DEFAULT 0, "iBaseArmor" INTEGER DEFAULT 0, "iGrowArmor" INTEGER DEFAULT 0, "iHitRate" INTEGER DEFAULT 0);
CREATE TABLE VehicleInfo ("id" INTEGER DEFAULT 0, "iLevel" INTEGER DEFAULT 0, "szPrefabPath" TEXT DEFAULT '', "iUnitType" INTEGER DEFAULT 0, "szDisplayName" TEXT DEFAULT '', "iAttrType" INTEGER DEFAULT 0, "fMoveSpeed" FLOAT DEFAULT 0, "iMainWeaponResId" INTEGER DEFAULT 0, "iSkillResId" INTEGER DEFAULT 0, "fHealthFactor" FLOAT DEFAULT 0, "fDamageFactor" FLOAT DEFAULT 0, "fHitRateFactor" FLOAT DEFAULT 0, "fRewardScoreFactor" FLOAT DEFAULT 0, "fRewardGoldFactor" FLOAT DEFAULT 0, "fRewardDiamondFactor" FLOAT DEFAULT 0, "iTag" INTEGER DEFAULT 0, "iIsShowCamera" INTEGER DEFAULT 0, "fShowCameraTime" FLOAT DEFAULT 0, "szShowCameraText" TEXT DEFAULT '', "iTeamNum" INTEGER DEFAULT 0, "iIsUseIncLevel" INTEGER DEFAULT 0, "iIncLevelDelta" INTEGER DEFAULT 0);
CREATE TABLE VipLevel ("id" INTEGER DEFAULT 0, "diamond" INTEGER DEFAULT 0, "ep_count" INTEGER DEFAULT 0, "bc_count" INTEGER DEFAULT 0, "vehicle_point" INTEGER DEFAULT 0, "item1_id" INTEGER DEFAULT 0, "item1_rev_id" INTEGER DEFAULT 0, "item1_num" INTEGER DEFAULT 0, "item2_id" INTEGER DEFAULT 0, "item2_rev_id" INTEGER DEFAULT 0, "item2_num" INTEGER DEFAULT 0, "item3_id" INTEGER DEFAULT 0, "item3_rev_id" INTEGER DEFAULT 0, "item3_num" INTEGER DEFAULT 0, "item4_id" INTEGER DEFAULT 0, "item4_rev_id" INTEGER DEFAULT 0, "item4_num" INTEGER DEFAULT 0, "item5_id" INTEGER DEFAULT 0, "item5_rev_id" INTEGER DEFAULT 0, "item5_num" INTEGER DEFAULT 0, "desc" TEXT DEFAULT '', "pve_reset" INTEGER DEFAULT 0, "friend_help" INTEGER DEFAULT 0, "chlg_reborn" INTEGER DEFAULT 0, "pvp_xp_factor" FLOAT DEFAULT 0, "pvp_rank_factor" FLOAT DEFAULT 0);
CREATE TABLE WeaponAppraise ("id" INTEGER DEFAULT 0, "appraise" TEXT DEFAULT '', "appraise_ratio" FLOAT DEFAULT 0, "decrease_Maxstar" INTEGER DEFAULT 0, "fire_factor" FLOAT DEFAULT 0, "hurt_factor" FLOAT DEFAULT 0);
CREATE TABLE WeaponBulletInfo ("id" INTEGER DEFAULT 0, "head_scale" FLOAT DEFAULT 0, "head_scale_crit" FLOAT DEFAULT 0, "chest_scale" FLOAT DEFAULT 0, "chest_scale_crit" FLOAT DEFAULT 0, "chrunk_scale" FLOAT DEFAULT 0, "chunk_scale_crit" FLOAT DEFAULT 0, "limb_scale" FLOAT DEFAULT 0, "limb_scale_crit" FLOAT DEFAULT 0, "shield_scale" FLOAT DEFAULT 0, "shield_scale_crit" FLOAT DEFAULT 0, "widget_scale" FLOAT DEFAULT 0, "widget_scale_crit" FLOAT DEFAULT 0, "min_hurt_range" FLOAT DEFAULT 0, "max_hurt_range" FLOAT DEFAULT 0, "range_atten_factor" FLOAT DEFAULT 0, "energy_factor" FLOAT DEFAULT 0, "accu_divisor" FLOAT DEFAULT 0, "accu_max" FLOAT DEFAULT 0, "accu_offset" FLOAT DEFAULT 0, "crosshair_shrink_speed" FLOAT DEFAULT 0, "fCrosshairResetTime" FLOAT DEFAULT 0, "dir_change" FLOAT DEFAULT 0, "up_base" FLOAT DEFAULT 0, "up_dirchange" FLOAT DEFAULT 0, "up_max" FLOAT DEFAULT 0, "up_modifier" FLOAT DEFAULT 0, "lateral_base" FLOAT DEFAULT 0, "lateral_max" FLOAT DEFAULT 0, "lateral_modifier" FLOAT DEFAULT 0, "fpunch_spring_constant" FLOAT DEFAULT 0, "fpunch_damping" FLOAT DEFAULT 0, "camera_shake_factor" FLOAT DEFAULT 0);
CREATE TABLE WeaponInfo ("id" INTEGER DEFAULT 0, "name" TEXT DEFAULT '', "desc" TEXT DEFAULT '', "status" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "s_type" INTEGER DEFAULT 0, "type_desc" TEXT DEFAULT '', "prefab_name" TEXT DEFAULT '', "appraise" TEXT DEFAULT '', "star_max" INTEGER DEFAULT 0, "weapon_lv_max" INTEGER DEFAULT 0, "hurt" FLOAT DEFAULT 0, "hurt_growth" FLOAT DEFAULT 0, "part_hurt_growth" FLOAT DEFAULT 0, "fire" FLOAT DEFAULT 0, "fire_ratio" FLOAT DEFAULT 0, "fire_speed" FLOAT DEFAULT 0, "fire_speed_growth" FLOAT DEFAULT 0, "fire_range" FLOAT DEFAULT 0, "fire_range_growth" FLOAT DEFAULT 0, "clip" FLOAT DEFAULT 0, "clip_growth" FLOAT DEFAULT 0, "buts_per_fire" INTEGER DEFAULT 0, "reload_time" FLOAT DEFAULT 0, "reload_growth" FLOAT DEFAULT 0, "crit" FLOAT DEFAULT 0, "crit_growth" FLOAT DEFAULT 0, "accurate" FLOAT DEFAULT 0, "accurate_growth" FLOAT DEFAULT 0, "penetrate" FLOAT DEFAULT 0, "penetrate_growth" FLOAT DEFAULT 0, "recoil" FLOAT DEFAULT 0, "recoil_growth" FLOAT DEFAULT 0);
CREATE TABLE WeaponStar ("id" INTEGER DEFAULT 0, "weapon_lv_max" INTEGER DEFAULT 0, "star_exp" INTEGER DEFAULT 0, "promote_exp" INTEGER DEFAULT 0, "promote_total_exp" INTEGER DEFAULT 0, "fire_factor" FLOAT DEFAULT 0, "hurt_factor" FLOAT DEFAULT 0, "part_factor" FLOAT DEFAULT 0, "lv_add_fire" FLOAT DEFAULT 0, "part_add_fire" FLOAT DEFAULT 0);
CREATE TABLE WeaponStarUpgrade ("id" INTEGER DEFAULT 0, "need_mat_num" INTEGER DEFAULT 0, "need_mat_star" INTEGER DEFAULT 0, "star_color" INTEGER DEFAULT 0);
CREATE TABLE WeaponUpgrade ("id" INTEGER DEFAULT 0, "level" INTEGER DEFAULT 0, "exp" INTEGER DEFAULT 0, "acc_exp" INTEGER DEFAULT 0);
CREATE TABLE WeaponWidgetUpgrade ("id" INTEGER DEFAULT 0, "type" INTEGER DEFAULT 0, "wtype" INTEGER DEFAULT 0, "lv" INTEGER DEFAULT 0, "cost_gold" INTEGER DEFAULT 0, "cost_diamond" INTEGER DEFAULT 0, "need_w" INTEGER DEFAULT 0, "need_g" INTEGER DEFAULT 0, "need_b" INTEGER DEFAULT 0, "need_p" INTEGER DEFAULT 0, "need_o" INTEGER DEFAULT 0, "mat_id_w" INTEGER DEFAULT 0, "mat_id_g" INTEGER DEFAULT 0, "mat_id_b" INTEGER DEFAULT 0, "mat_id_p" INTEGER DEFAULT 0, "mat_id_o" INTEGER DEFAULT 0);

-- Rows: only what the local services and the first pages read.
INSERT INTO GoldBuy (id, diamond, gold) VALUES (1, 10, 1000), (2, 20, 2200), (3, 40, 4800);
INSERT INTO GoldBuyCrit (id, crit) VALUES (1, 1);
INSERT INTO EpBuy (id, diamond, ep) VALUES (1, 10, 30);
INSERT INTO Recharge (id, price, "group", diamond, app_store, google_play) VALUES (1, 0.99, 1, 60, 'com.zenvazo_5', 'com.zenvazo_5');
INSERT INTO VipLevel (id, diamond, ep_count, bc_count, chlg_reborn, pvp_xp_factor, pvp_rank_factor) VALUES (0, 0, 3, 3, 1, 1, 1), (1, 100, 5, 5, 3, 1.1, 1.1);
-- VIP 1's rewards (VipRewardsPopPage) and the title its page shows (VipWidget).
UPDATE VipLevel SET item1_id = 1001, item1_num = 50, item2_id = 1000, item2_num = 10000, item3_id = 3011, item3_num = 5, "desc" = 'vip_desc_1' WHERE id = 1;
INSERT INTO ShopRefresh (id, type, count, price_type, price) VALUES (1, 1, 1, 2, 20);
-- The PK (type 2) and challenge (type 3) stores' first daily refresh, in the coin their pages check it against.
INSERT INTO ShopRefresh (id, type, count, price_type, price) VALUES (2, 2, 1, 4, 20), (3, 3, 1, 5, 20);

-- Player levels 1..30: exp to the next level and the energy cap.
INSERT INTO ActorUpgrade (id, exp, ep) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 30) SELECT i, 100 * i, 30 + i FROM n;
INSERT INTO ActorLevel (id, lv, ep, atk, hp, def) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 30) SELECT i, i, 30 + i, 10 * i, 1000 + 50 * i, i FROM n;

-- Props: currencies (type 0), weapon (1), mercenary (2), consumables (3), fragment (4), material (5), costume (8), skill (12).
INSERT INTO Props (id, name, type, sub_type, price, exp, icon, color, "desc", condition) VALUES
 (1000, 'gold', 0, 0, 0, 0, 'icon_gold', 1, '', 0),
 (1001, 'diamond', 0, 0, 0, 0, 'icon_diamond', 1, '', 0),
 (1003, 'exp', 0, 0, 0, 0, 'icon_exp', 1, '', 0),
 (1011, 'ep', 0, 0, 0, 0, 'icon_ep', 1, '', 0),
 (101001, 'weapon_101001', 1, 1, 500, 0, 'weapon_101001', 2, '', 0),
 (101002, 'weapon_101002', 1, 1, 500, 0, 'weapon_101002', 2, '', 0),
 (1201, 'skill_1201', 12, 1, 300, 0, 'skill_1201', 2, '', 0),
 (2001, 'lansq_2001', 2, 1, 0, 0, 'lansq_2001', 2, 'lansq_2001_desc', 0),
 (3011, 'grenade', 3, 2, 10, 0, 'grenade', 1, '', 0),
 (3021, 'firstaid', 3, 3, 10, 0, 'firstaid', 1, '', 0),
 (3031, 'skill_item', 3, 6, 10, 0, 'skill_item', 1, '', 0),
 (3201, 'revival', 3, 1, 10, 0, 'revival', 1, '', 0),
 (3101, 'weapon_card', 3, 5, 10, 100, 'weapon_card', 1, '', 0),
 (3102, 'aide_card', 3, 6, 10, 100, 'aide_card', 1, '', 0),
 (3301, 'gift_pack', 3, 22, 0, 0, 'gift_pack', 2, '', 0),
 (3302, 'star_pack', 3, 23, 0, 0, 'star_pack', 2, '', 3),
 (4001, 'fragment_101001', 4, 1, 5, 0, 'fragment', 2, '', 0),
 (5001, 'helmet_part', 5, 1, 5, 0, 'helmet_part', 1, '', 0),
 (8001, 'hat_8001', 8, 2, 0, 0, 'hat_8001', 1, '', 0),
 (9001, 'box', 3, 22, 0, 0, 'box', 2, '', 0);
INSERT INTO PropsRev (id, star, appraise, level, widget_level) VALUES (1011, 1, 1, 1, 1);
INSERT INTO FragmentCompose (id, source_id, target_id, rev_id, count) VALUES (1, 4001, 101001, 1011, 10);

-- Weapons and skills.
INSERT INTO WeaponInfo (id, name, "desc", status, type, s_type, type_desc, prefab_name, appraise, star_max, weapon_lv_max, hurt, hurt_growth, part_hurt_growth, fire, fire_ratio, fire_speed, fire_speed_growth, fire_range, fire_range_growth, clip, clip_growth, buts_per_fire, reload_time, reload_growth, crit, crit_growth, accurate, accurate_growth, penetrate, penetrate_growth, recoil, recoil_growth) VALUES
 (101001, 'weapon_101001', 'weapon_101001_desc', 1, 1, 1, 'type_desc_1', 'm4', 'B', 5, 50, 30, 2, 1, 100, 0.1, 8, 0.1, 60, 1, 30, 0.5, 1, 2, -0.01, 0.05, 0.001, 0.8, 0.002, 0.1, 0.001, 1, -0.01),
 (101002, 'weapon_101002', 'weapon_101002_desc', 1, 1, 1, 'type_desc_1', 'ak', 'B', 5, 50, 34, 2, 1, 110, 0.1, 7, 0.1, 60, 1, 30, 0.5, 1, 2, -0.01, 0.05, 0.001, 0.75, 0.002, 0.1, 0.001, 1.2, -0.01),
 (1201, 'skill_1201', 'skill_1201_desc', 0, 7, 1, 'type_desc_7', 'grenade_launcher', 'B', 5, 50, 200, 10, 5, 50, 0.1, 1, 0, 40, 0, 1, 0, 1, 5, 0, 0, 0, 1, 0, 0, 0, 0, 0);
-- Full damage up to max_hurt_range, falling to range_atten_factor at min_hurt_range and beyond (WeaponAttackInfo.GetHurtInfo);
-- a rifle hit pays 25 x its part's scale x 40 energy (ten chest hits fill the RPG's 10000); accuracy, crosshair and recoil
-- as CrossAndKickInfo's defaults.
INSERT INTO WeaponBulletInfo (id, head_scale, head_scale_crit, chest_scale, chest_scale_crit, chrunk_scale, chunk_scale_crit, limb_scale, limb_scale_crit, shield_scale, shield_scale_crit, widget_scale, widget_scale_crit, min_hurt_range, max_hurt_range, range_atten_factor, energy_factor, accu_divisor, accu_max, accu_offset, crosshair_shrink_speed, fCrosshairResetTime, dir_change, up_base, up_dirchange, up_max, up_modifier, lateral_base, lateral_max, lateral_modifier, fpunch_spring_constant, fpunch_damping, camera_shake_factor) VALUES
 (10100101, 2, 3, 1, 1.5, 1, 1.5, 0.8, 1.2, 0.2, 0.3, 1, 1.5, 60, 20, 0.5, 40, 200, 1.25, 0.09, 2, 0.4, 8, 0.5, 2, 6, 0.175, 0.1, 2.1, 0.0375, 15, 4.5, 1),
 (10100201, 2, 3, 1, 1.5, 1, 1.5, 0.8, 1.2, 0.2, 0.3, 1, 1.5, 60, 20, 0.5, 40, 200, 1.25, 0.09, 2, 0.4, 8, 0.5, 2, 6, 0.175, 0.1, 2.1, 0.0375, 15, 4.5, 1),
 (120101, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 40, 20, 0.5, 1, 200, 1.25, 0.09, 2, 0.4, 8, 0.5, 2, 6, 0.175, 0.1, 2.1, 0.0375, 15, 4.5, 1);
INSERT INTO WeaponStar (id, weapon_lv_max, star_exp, promote_exp, promote_total_exp, fire_factor, hurt_factor, part_factor, lv_add_fire, part_add_fire) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 6) SELECT i, 10 * i, 2, 4, 4 * i, 1 + 0.1 * (i - 1), 1 + 0.1 * (i - 1), i, 5, 2 FROM n;
INSERT INTO WeaponStarUpgrade (id, need_mat_num, need_mat_star, star_color) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 6) SELECT i, 2, 1, i FROM n;
-- A level's acc_exp is the exp gathered before it (WeaponData adds a level's own exp to it; auto-fill tops up to the star's top level).
INSERT INTO WeaponUpgrade (id, level, exp, acc_exp) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 60) SELECT i, i, 100 * i, 50 * i * (i - 1) FROM n;
INSERT INTO WeaponAppraise (id, appraise, appraise_ratio, decrease_Maxstar, fire_factor, hurt_factor) VALUES (1, 'B', 1, 0, 0, 1), (2, 'A', 1.2, 0, 10, 1.1);
INSERT INTO WeaponWidgetUpgrade (id, type, wtype, lv, cost_gold, need_w, mat_id_w) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 60) SELECT 100000 + i, (i - 1) / 10 + 1, 1, (i - 1) % 10 + 1, 100 * ((i - 1) % 10 + 1), 1, 5001 FROM n;
-- The other five parts of each weapon type (WeaponEquipUpgradePage shows the selected part's cost), priced as the first.
INSERT INTO WeaponWidgetUpgrade (id, type, wtype, lv, cost_gold, need_w, mat_id_w) WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 299) SELECT 100061 + i, i / 50 + 1, i / 10 % 5 + 2, i % 10 + 1, 100 * (i % 10 + 1), 1, 5001 FROM n;
-- The fine weapons cards' previews (StoreWeaponPreViewPopPage): the gold card's blue weapons (colour 3), the gem card's purple
-- ones (colour 6), each shown at the star of its colour (so the star tables above reach star 6, at level 60).
INSERT INTO StoreWeaponPreview (id, color, weapon_id) VALUES (1, 3, 101001), (2, 6, 101002);
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, fDuration, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor, fSkillRange, fSkillDamageRange, weaponId, skill_attribute) VALUES
 (1201, 'Skill/GrenadeLauncher', 'skill_1201', 1, 10, 0, 200, 1, 100, 1, 40, 5, 1201, 1),
 (1004, 'Skill/Grenade', 'skill_1004', 1, 10, 0, 100, 1, 50, 1, 30, 5, 0, 0);
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor, iEnemyBaseDamage, fEnemySkillFactor) VALUES
 (1002, 'Medkit', 'skill_1002', 1, 10, 200, 1, 100, 1, 100, 2);

-- A campaign soldier bot (TaskLevel.Spawn): level 2, health factor 1.5, stats of BotProp 1, AI config 1.
INSERT INTO BotBase (id, iLevel, szPrefabPath, iUnitType, szDisplayName, iAttrType, iAIID, fMoveSpeed, fHealthFactor, fDamageFactor, fHitRateFactor, fSkillPowerFactor, fRewardScoreFactor) VALUES (101, 2, 'Soldier_Bot', 1, 'bot_101', 1, 1, 3, 1.5, 1, 1, 1, 1),
 (102, 1, 'Soldier_Rifle', 1, 'bot_102', 1, 1, 3, 1, 1, 1, 1, 1);
-- The rifle soldier's gun; it takes a dozen rifle hits and a minute to kill the player on its own.
UPDATE BotBase SET iMainWeaponResId = 101002, fHealthFactor = 4, fDamageFactor = 0.2 WHERE id = 102;
INSERT INTO BotProp (id, fBaseHP, fGrowHP, fBaseDamage, fGrowDamage, fBaseArmor, fGrowArmor, fBaseSkillDamage, fGrowSkillDamage, fHitPercent, fDamagePercent, fEnergyFactor) VALUES (1, 100, 10, 10, 2, 50, 5, 20, 1, 60, 1, 1);
INSERT INTO BotAIConfig (id, fAimmingTime, fShootingTime, fFireInterval, fStopFireInterval, fAvoidShootReactionTime, fAvoidShootProbability) VALUES (1, 1, 2, 1, 1, 1, 0.5);

-- Equipment of the player (user_type 1) and of mercenaries (2): five slots, levels up to 10; a mercenary's gear
-- levels reach its top level (30), which its shop card shows.
INSERT INTO EquipmentUpgrade (id, user_type, type, lv, cost_gold, need_w, mat_id_w) WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 99) SELECT (i / 50 + 1) * 100000 + (i % 50 / 10 + 1) * 1000 + i % 10 + 1, i / 50 + 1, i % 50 / 10 + 1, i % 10 + 1, 100 * (i % 10 + 1), 1, 5001 FROM n;
INSERT INTO EquipmentLevel (id, user_type, type, lv, hp, def, crit, reload_speed, prop_cold, prop_strength, move_speed, hit_ratio, hurt_avoid, atk_interval) WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 109) SELECT (i / 55 + 1) * 100000 + (i % 55 / 11 + 1) * 1000 + i % 11, i / 55 + 1, i % 55 / 11 + 1, i % 11, 20 * (i % 11), 0.01 * (i % 11), 0.002 * (i % 11), 0.01 * (i % 11), 0.01 * (i % 11), i % 11, 0.005 * (i % 11), 0.005 * (i % 11), 0.005 * (i % 11), 0.005 * (i % 11) FROM n;
INSERT INTO EquipmentLevel (id, user_type, type, lv, hp, def, crit, reload_speed, prop_cold, prop_strength, move_speed, hit_ratio, hurt_avoid, atk_interval) WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 99) SELECT 200000 + (i / 20 + 1) * 1000 + i % 20 + 11, 2, i / 20 + 1, i % 20 + 11, 20 * (i % 20 + 11), 0.01 * (i % 20 + 11), 0.002 * (i % 20 + 11), 0.01 * (i % 20 + 11), 0.01 * (i % 20 + 11), i % 20 + 11, 0.005 * (i % 20 + 11), 0.005 * (i % 20 + 11), 0.005 * (i % 20 + 11), 0.005 * (i % 20 + 11) FROM n;

-- Mercenaries.
INSERT INTO LansquenetInfo (id, name, skill_name, skill_desc, status, lans_type, weapon_type, star_max, hp, hp_growth, atk, atk_factor, def, crit, dodge, hit_ratio, move_speed, reload_speed, atk_interval, aim_time, stop_fire, avoid_skill) VALUES (2001, 'lansq_2001', 'lansq_2001_skill', 'lansq_2001_skill_desc', 1, 1, 1, 5, 800, 40, 50, 1, 0.05, 0.05, 0.05, 0.8, 1, 1, 1, 1, 1, 0);
INSERT INTO LansquenetUpgrade (id, exp, total_exp, diamond) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 30) SELECT i, 100 * i, 50 * i * (i - 1), i FROM n;
INSERT INTO LansquenetStarUpgrade (id, need_lv_max, star_color, need_mat_star, need_mat_num, cost_diamond, cost_gold) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 5) SELECT i, 6 * i, i, i, i, 10 * i, 1000 * i FROM n;
INSERT INTO LansquenetStarLv (id, lan_id, star_lv, growth_factor, hp, def, crit, hit_ratio, hurt_avoid, move_speed, reload_speed, atk_interval, skill_avoid) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 5) SELECT 200100 + i, 2001, i, i, 100 * i, 0.01 * i, 0.01 * i, 0.01 * i, 0.01 * i, 0, 0, 0, 0 FROM n;
-- Hawk's squad skill is passive (can_cast 0): in the team it gives the player and the squad an armor buff of param1, a fixed
-- number (param1_type 1; armor takes damage to 10000 / (10000 + armor)) (LansquenetCaculator).
INSERT INTO LansquenetSkill (id, skill_id, star, can_cast, param1_type, param1) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 5) SELECT 200100 + i, 2001, i, 0, 1, 1000 * i FROM n;
INSERT INTO LansquenetUnlock (id, unlock_lv, unlock_vip) VALUES (1, 1, 0), (2, 5, 0), (3, 10, 0), (4, 20, 1);

-- Loot packages: 3301 gift pack, 9001 store box, 9101 challenge drop.
INSERT INTO LootItem (id, pkg_id, item_id, item_rev_id, min, max, mode, chance, name) VALUES
 (1, 3301, 1000, 0, 500, 500, 1, 100, 'gold'),
 (2, 3301, 3011, 0, 1, 2, 1, 100, 'grenade'),
 (3, 9001, 101002, 1011, 1, 1, 0, 60, 'weapon_101002'),
 (4, 9001, 3101, 0, 2, 5, 0, 40, 'weapon_card'),
 (5, 9101, 1000, 0, 50, 100, 1, 100, 'gold');

-- Store: gold goods (price_type 1), diamond goods (2); the mall's (store_type 1) tabs: weapons (shop_type 1), the
-- mercenary card (2), consumables (3), a box (7) opening loot package 9001; goods 5 is the PVP store's.
INSERT INTO PurchaseItem (id, store_type, shop_type, "limit", start, "end", name, "desc", icon, discount, "order", price_type, price, item1_id, item1_num, item1_rev_id) VALUES
 (1, 1, 3, 0, 0, 0, 'grenade', '', 'grenade', 0, 1, 1, 100, 3011, 1, 0),
 (2, 1, 3, 0, 0, 0, 'firstaid', '', 'firstaid', 0, 2, 1, 100, 3021, 1, 0),
 (3, 1, 3, 5, 0, 2000000000, 'weapon_card', '', 'weapon_card', 0, 1, 2, 10, 3101, 5, 0),
 (4, 1, 7, 0, 0, 0, 'box', '', 'box', 0, 1, 2, 50, 9001, 1, 0),
 (5, 2, 1, 0, 0, 0, 'weapon_101002', '', 'weapon_101002', 0, 1, 2, 300, 101002, 1, 1011),
 (6, 1, 1, 0, 0, 0, 'weapon_101001', '', 'weapon_101001', 0, 1, 1, 5000, 101001, 1, 1011),
 (7, 1, 1, 0, 0, 0, 'weapon_101002', '', 'weapon_101002', 0, 2, 1, 60000, 101002, 1, 1011),
 (8, 1, 2, 0, 0, 0, 'lansq_2001', '', 'lansq_2001', 0, 1, 2, 300, 2001, 1, 1011),
 (9, 1, 3, 0, 0, 0, 'aide_card', '', 'aide_card', 0, 4, 1, 100, 3102, 5, 0);
-- The PK store's (store_type 2) and the challenge store's (3) goods beside goods 5: weapons and fragments (shop_type 1),
-- daily deals (6); the local shop takes gold or gems.
INSERT INTO PurchaseItem (id, store_type, shop_type, "limit", start, "end", name, "desc", icon, discount, "order", price_type, price, item1_id, item1_num, item1_rev_id) VALUES
 (201, 2, 1, 0, 0, 0, 'fragment_101001', '', 'fragment', 0, 2, 1, 500, 4001, 5, 0),
 (202, 2, 6, 0, 0, 0, 'grenade', '', 'grenade', 0, 1, 1, 80, 3011, 2, 0),
 (301, 3, 1, 0, 0, 0, 'weapon_101001', '', 'weapon_101001', 0, 1, 2, 1000, 101001, 1, 1011),
 (302, 3, 1, 0, 0, 0, 'fragment_101001', '', 'fragment', 0, 2, 1, 500, 4001, 5, 0),
 (303, 3, 6, 0, 0, 0, 'firstaid', '', 'firstaid', 0, 1, 1, 80, 3021, 2, 0);

-- Campaign: chapters 1 and 2 (a chapter is opened by its first stage, chapter*10000 + 1010, so only chapters with stages
-- ship), stages 1-1, 1-2 and 2-1 (id = chapter*10000 + level*1000 + stage*10; its Stage row's id, as TollgateInfoWidget makes
-- it, chapter*1000 + stage*10), three result goals and death each.
INSERT INTO Chapter (id, name) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 2) SELECT i, 'chapter_' || i FROM n;
INSERT INTO Stage (id, chapter_id, no, is_elite, type, name, "desc", icon) VALUES (1010, 1, 1, 0, 1, 'stage_1_1', '', 'stage'), (1020, 1, 2, 0, 1, 'stage_1_2', '', 'stage'), (2010, 2, 1, 0, 1, 'stage_2_1', '', 'stage');
INSERT INTO StageLevel (id, level_id, chapter_id, stage_no, is_elite, level, series_id, scene_name, req_stage_level_id, req_lv, ep, power, gold_base, gold_hs, gold_max, score_base, time_min, time_max, times, award1, award2, award3, award4, award5, award6) VALUES
 (11010, 1010, 1, 1, 0, 1, 1, 'Level_1_1', 0, 1, 5, 100, 100, 5, 1000, 1000, 60, 300, 10, '3011;100;1', '5001;50;2', '4001;20;1', '5001;30;1', '4001;10;1', '3102;100;1'),
 (11020, 1020, 1, 2, 0, 1, 1, 'Level_1_2', 11010, 1, 5, 120, 120, 5, 1200, 1200, 60, 300, 10, '3021;100;1', '5001;50;2', '4001;20;1', '5001;30;1', '4001;10;1', '3102;100;1'),
 (21010, 2010, 2, 1, 0, 1, 1, 'Level_2_1', 11020, 1, 5, 140, 140, 5, 1400, 1400, 60, 300, 10, '3011;100;1', '5001;50;2', '4001;20;1', '5001;30;1', '4001;10;1', '3102;100;1');
-- Chapter 1's first stage on the hard and nightmare difficulties: the survival page asks whether they are unlocked.
INSERT INTO StageLevel (id, level_id, chapter_id, stage_no, is_elite, level, series_id, scene_name, req_stage_level_id, req_lv, ep, power, gold_base, gold_hs, gold_max, score_base, time_min, time_max, times) VALUES
 (12010, 1010, 1, 1, 0, 2, 2, 'Level_1_1', 11020, 1, 6, 150, 150, 5, 1500, 1500, 60, 300, 10),
 (13010, 1010, 1, 1, 0, 3, 3, 'Level_1_1', 12010, 1, 7, 200, 200, 5, 2000, 2000, 60, 300, 10);
-- The goals score 0: the win page shows the client's total (LevelScoreManager.TotalScore, the met goals' score included)
-- and the stage end stores that total plus the met goals' score again (StageEndService), so any goal score is stored twice.
-- A headshot counts once a kill (PVEGameManager.OnKilled): a stage's headshot goal asks for the bots its waves send (two).
INSERT INTO LevelResult (id, level_id, "desc", type, param1, param2, score, exp, gold, ctype) VALUES
 (1101001, 11010, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (1101002, 11010, 'result_headshot', 4, 2, 0, 0, 10, 50, 3),
 (1101003, 11010, 'result_time', 2, 120, 0, 0, 10, 50, 3),
 (1101004, 11010, 'result_dead', 13, 0, 0, 0, 0, 0, 2),
 (1102001, 11020, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (1102002, 11020, 'result_headshot', 4, 2, 0, 0, 10, 50, 3),
 (1102003, 11020, 'result_time', 2, 120, 0, 0, 10, 50, 3),
 (1102004, 11020, 'result_dead', 13, 0, 0, 0, 0, 0, 2),
 (2101001, 21010, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (2101002, 21010, 'result_headshot', 4, 2, 0, 0, 10, 50, 3),
 (2101003, 21010, 'result_time', 2, 120, 0, 0, 10, 50, 3),
 (2101004, 21010, 'result_dead', 13, 0, 0, 0, 0, 0, 2);

-- Stage 1-3, whose win opens the store and selling; it plays on the first stage's scene. Its Stage row's id is the
-- one TollgateInfoWidget and FriendIconsPopPage make of the stage level id (11030 -> 1030).
INSERT INTO Stage (id, chapter_id, no, is_elite, type, name, "desc", icon) VALUES (1030, 1, 3, 0, 1, 'stage_1_3', '', 'stage');
INSERT INTO StageLevel (id, level_id, chapter_id, stage_no, is_elite, level, series_id, scene_name, req_stage_level_id, req_lv, ep, power, gold_base, gold_hs, gold_max, score_base, time_min, time_max, times, award1, award2, award3, award4, award5, award6) VALUES
 (11030, 1030, 1, 3, 0, 1, 1, 'Level_1_1', 11020, 1, 5, 140, 140, 5, 1400, 1400, 60, 300, 10, '3011;100;1', '5001;50;2', '4001;20;1', '5001;30;1', '4001;10;1', '3101;100;1');
INSERT INTO LevelResult (id, level_id, "desc", type, param1, param2, score, exp, gold, ctype) VALUES
 (1103001, 11030, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (1103002, 11030, 'result_headshot', 4, 2, 0, 0, 10, 50, 3),
 (1103003, 11030, 'result_time', 2, 120, 0, 0, 10, 50, 3),
 (1103004, 11030, 'result_dead', 13, 0, 0, 0, 0, 0, 2);

-- Challenge (survival): rounds over one level, more than a run reaches; a round's grade (its bots' level) is its number.
INSERT INTO Challenge (id, chlg_gold, gold, grade, level_1, chance_1, special_1) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 1000) SELECT i, 10 * i, 100 * i, i, 1, 100, 0 FROM n;
INSERT INTO ChallengeLevel (id, scene_id, lv_bunker, levelType, duration_factor, min_duration, max_duration, pkg1, scenename) VALUES (1, 1, 1, 1, 1, 60, 300, 9101, 'Challenge_1');
-- The challenge level's bunkers (lv_bunker 1) and its stage results: clearing the wave wins (ctype 1), death loses (ctype 2).
INSERT INTO BunkerConfig (id, iPlayerBunkerHP, iEnemyBunkerHP, iBarrelHP, iBarrelDemage) VALUES (1, 1000, 1000, 100, 200);
INSERT INTO LevelResult (id, level_id, "desc", type, param1, param2, score, exp, gold, ctype) VALUES
 (101, 1, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (102, 1, 'result_dead', 13, 0, 0, 0, 0, 0, 2);
INSERT INTO RevivalNeeds (id, times, price) VALUES (1, 1, 10), (2, 2, 20), (3, 3, 40);

-- Achievements: weapon level (type 9, unlocking 2), series 1 cleared with three stars (11), watching ads (16),
-- and one of each type the jobs count (weapons collected, challenge score and round, level, mercenary
-- level, headshots, kills, costumes).
INSERT INTO Achivement (id, type, param1, param2, unlock_id, title, "desc", icon, item1_id, item1_num) VALUES
 (1, 9, 5, 0, 0, 'achieve_weapon_lv_5', '', 'achieve', 1001, 10),
 (2, 9, 10, 0, 1, 'achieve_weapon_lv_10', '', 'achieve', 1001, 20),
 (3, 11, 1, 1, 0, 'achieve_series_1', '', 'achieve', 1000, 1000),
 (4, 16, 1, 0, 0, 'achieve_view_ads', '', 'achieve', 1001, 5),
 (5, 2, 3, 0, 0, 'achieve_weapon_collect_3', '', 'achieve', 1000, 500),
 (6, 6, 5000, 0, 0, 'achieve_challenge_score_5000', '', 'achieve', 1001, 10),
 (7, 7, 10, 0, 0, 'achieve_actor_lv_10', '', 'achieve', 1001, 10),
 (8, 8, 5, 0, 0, 'achieve_lansq_lv_5', '', 'achieve', 1000, 500),
 (9, 10, 4, 0, 0, 'achieve_challenge_round_4', '', 'achieve', 1001, 10),
 (10, 13, 50, 0, 0, 'achieve_headshot_50', '', 'achieve', 1000, 500),
 (11, 14, 100, 0, 0, 'achieve_kill_100', '', 'achieve', 1000, 500),
 (12, 15, 2, 0, 0, 'achieve_costume_2', '', 'achieve', 1000, 500);
INSERT INTO NewbieSignAward (id, item1_id, item1_num, item2_id, item2_num) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 7) SELECT i, 1000, 1000 * i, 1001, 10 * i FROM n;

-- Read when the player's data loads: weapons' PVP balance, the PVP and army ranks, the challenge's score and drop tables.
INSERT INTO PvpBalance (id, hp_base, hp_factor, type_1, type_2, type_3, type_4, quality_1, quality_2, quality_3, quality_4, quality_5) VALUES (1, 100, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
INSERT INTO PvpRankLevel (id, score, ladder_xp_limit, rank_xp_limit, pvpgold_match_limit, reward_match_limit, name) VALUES (1, 1000, 100, 100, 10, 10, 'pvp_rank_1'), (2, 1500, 100, 100, 10, 10, 'pvp_rank_2');
INSERT INTO ArmyRankLevel (id, xp, name) VALUES (1, 100, 'army_rank_1'), (2, 300, 'army_rank_2');
-- A kill's score by the victim's level: a bot's own level (BotBase.iLevel, 1 or 2) or, in the challenge, its round's grade (1 to 1000).
INSERT INTO LeveLScore (id, iSoldierLevel, fKilledScore, fShootHeadScore, fMultiKilledScore) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 1000) SELECT i, i, 10 * i, 20 * i, 15 * i FROM n;
INSERT INTO ChallengeDropCfg (id, fProbability, iDropTypeNum, iItemType1, iItemID1, iRevID1, iItemWeight1) VALUES (1, 0.5, 1, 1, 3011, 0, 1);
-- Tasks: daily challenge tasks (kill 3, a combo of 5 in survival) and the first main task; sign-in: one reward a day of every month.
INSERT INTO DailyTask (id, type, series, name, description, icon, param1, award_count, item1_id, item1_rev_id, item1_num) VALUES (1, 38, 1, 'task_daily_1', 'task_daily_1_desc', 'task_daily', 3, 1, 1000, 0, 100), (2, 33, 1, 'task_daily_2', 'task_daily_2_desc', 'task_daily', 5, 1, 1000, 0, 200);
INSERT INTO MainTask (id, type, name, description, icon, param1, award_count, item1_id, item1_rev_id, item1_num) VALUES (1001, 1, 'task_main_1001', 'task_main_1001_desc', 'task_main', 1, 1, 3011, 0, 2);
INSERT INTO SignAward (id, month, days, item_id, item_num) WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 371) SELECT (i / 31 + 1) * 100 + i % 31 + 1, i / 31 + 1, i % 31 + 1, 1000, 100 * (i % 31 + 1) FROM n;
INSERT INTO Announcement (id, type, title, hot, icon, content, gotype) VALUES (1, 1, 'announce_title_1', 'announce_hot_1', -1, 'announce_content_1', 0);
-- Events (ActivityPage, one tab a group): a lasting event (disp_type 1) whose two missions go to the campaign and to
-- Challenge mode (EventGoType 3, 1; shown by the player's player_event_item status), and the first week's 7-day
-- sign-in and recruit training (special 1, 2: from the account's creation day for seven days; disp_type 2) going to
-- their pages (7, 6).
INSERT INTO EventGroup (id, name, sort, stime, etime, special, disp_type, disp_date, txt1, go_type) VALUES
 (1, 'event_group_1', 1, 0, 2147483647, 0, 1, 'event_date_1', 'event_txt_1', 0),
 (2, 'event_group_2', 2, 0, 0, 1, 2, '', 'event_txt_2', 7),
 (3, 'event_group_3', 3, 0, 0, 2, 2, '', 'event_txt_3', 6);
INSERT INTO EventItem (id, gid, go_type, go_txt, item1_id, item1_num) VALUES (1, 1, 3, 'button103', 1000, 500), (2, 1, 1, 'button103', 1001, 10);
-- Rank rewards (RankRewardsCaptionPopPage): ranks 1 to 3 of the survival lists (type 0 friends, 10 server) and the PVP lists (1, 11).
INSERT INTO RankAward (id, type, start, "end", item1_id, item1_num, item2_id, item2_num) VALUES
 (1, 0, 1, 1, 1001, 50, 1000, 5000), (2, 0, 2, 2, 1001, 30, 1000, 3000), (3, 0, 3, 3, 1001, 20, 1000, 2000),
 (4, 10, 1, 1, 1001, 100, 1000, 10000), (5, 10, 2, 2, 1001, 60, 1000, 6000), (6, 10, 3, 3, 1001, 40, 1000, 4000),
 (7, 1, 1, 1, 1001, 50, 1000, 5000), (8, 1, 2, 2, 1001, 30, 1000, 3000), (9, 1, 3, 3, 1001, 20, 1000, 2000),
 (10, 11, 1, 1, 1001, 100, 1000, 10000), (11, 11, 2, 2, 1001, 60, 1000, 6000), (12, 11, 3, 3, 1001, 40, 1000, 4000);
INSERT INTO LoadTip (id, type, "desc") VALUES (1, 1, 'tip_1'), (2, 2, 'tip_2');
-- The PVP bots' play by level, 1 to 10 (AIOffline reads the row of its bot id, or of a level it picks for a player's actor).
INSERT INTO AiOfflineConfig (id, fAvoidGrenadeReactionTime, fAvoidGrenadeProbability, fAvoidRocketReactionTime, fAvoidRocketProbability, fAvoidAimingReactionTime, fAvoidAimingProbability, fSeekEnemyTime, fAvoidShootReactionTime, fAvoidShootProbability, fAimmingTime, fCrouchTimeMin, fCrouchTimeMax, iMinBulletNum, fShootingAccuracy, fHeadShootRate, fHealth1Pre, fHealth2Pre, fHealth3Pre, fEnemyLowHealthPre, fThrowGrenadeInterval, fLaunchRocketInterval, iMinELO) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10) SELECT i, 1.2 - 0.1 * i, 0.1 * i, 1.2 - 0.1 * i, 0.1 * i, 1.2 - 0.1 * i, 0.1 * i, 3, 1.2 - 0.1 * i, 0.1 * i, 1.0 - 0.05 * i, 1, 3, 5, 0.3 + 0.05 * i, 0.02 * i, 0.7, 0.5, 0.3, 0.3, 20, 30, 100 * (i - 1) FROM n;
-- Co-op stage 1 (open from level 1, 5 energy) and its one level, whose awards are gold and grenades.
INSERT INTO GveStage (id, name, "desc", mode, unlock_lv, pre_stage, ep) VALUES (1, 'coop_stage_1', 'coop_stage_1_desc', 1, 1, 0, 5);
INSERT INTO GveStageLevel (id, stage_id, no, scene, award1, award2) VALUES (101, 1, 1, 'gve_1_1', 1000, 3011);
-- The pvp item limit of the match's third item (AddPlayer's skill 1104).
INSERT INTO PropLimit (id, chlg_limit, pvp_limit, pve_limit, pve_h_limit, pve_n_limit, gve_limit, gve_h_limit, gve_n_limit, gve_x_limit) VALUES (3031, 1, 1, 1, 1, 1, 1, 1, 1, 1);
-- The first-run tutorial's battle (Tutorial02, sub-level 1020) and the two items it equips offline (GameRoutine): the medkit 1003 and the energy kit 1007.
INSERT INTO StageLevel (id, level_id, chapter_id, stage_no, is_elite, level, series_id, scene_name, req_lv, time_min, time_max) VALUES (1020, 0, 0, 0, 0, 1, 0, 'Tutorial02', 1, 60, 300);
-- Its stage results (TaskManager): clearing the waves wins, death loses (the gun tutorial clears them at its end).
INSERT INTO LevelResult (id, level_id, "desc", type, param1, param2, score, exp, gold, ctype) VALUES
 (102001, 1020, 'result_pass', 1, 0, 0, 0, 20, 50, 1),
 (102002, 1020, 'result_dead', 13, 0, 0, 0, 0, 0, 2);
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor) VALUES
 (1003, 'Medkit', 'skill_1003', 1, 10, 200, 1, 100, 1),
 (1007, 'EnergyKit', 'skill_1007', 1, 10, 10000, 0, 0, 0);
-- The tutorial's melee bot (TutorialGunFire follows MeleeAgent spawns) and the boss Balu (unit type 10).
INSERT INTO BotBase (id, iLevel, szPrefabPath, iUnitType, szDisplayName, iAttrType, iAIID, fMoveSpeed, fHealthFactor, fDamageFactor, fHitRateFactor, fSkillPowerFactor, fRewardScoreFactor) VALUES (103, 1, 'Soldier_Melee', 1, 'bot_103', 1, 1, 3, 1, 1, 1, 1, 1),
 (104, 1, 'Boss_Balu', 10, 'bot_104', 2, 1, 3, 100, 1, 1, 1, 1);
-- Balu's stats: his weak point (a body part with a damage factor above 1) gives ten times the energy.
INSERT INTO BotProp (id, fBaseHP, fGrowHP, fBaseDamage, fGrowDamage, fBaseArmor, fGrowArmor, fBaseSkillDamage, fGrowSkillDamage, fHitPercent, fDamagePercent, fEnergyFactor) VALUES (2, 100, 10, 10, 2, 50, 5, 20, 1, 60, 1, 10);
-- The campaign's battle items (WeaponReplace: BattlePrepareCfg 1, normal PvE): goods[0] the energy kit (AddEnergy), goods[1]
-- the first-aid kit (AddMekit), store goods 12 and 2, each the item of a skill as the stage end books it
-- (PVEGameManager.GetPropsParamString: energy kit 1007 = 3032, medkit 1002 = 3021) and carried up to its PropLimit.
INSERT INTO Props (id, name, type, sub_type, price, exp, icon, color, "desc", condition) VALUES (3032, 'energykit', 3, 0, 10, 0, 'energykit', 1, '', 0);
INSERT INTO PurchaseItem (id, store_type, shop_type, "limit", start, "end", name, "desc", icon, discount, "order", price_type, price, item1_id, item1_num, item1_rev_id) VALUES (12, 1, 3, 0, 0, 0, 'energykit', '', 'energykit', 0, 3, 1, 100, 3032, 1, 0);
INSERT INTO BattlePrepareCfg (id, goods_count, goods_1, goods_2) VALUES (1, 2, 12, 2);
UPDATE SkillBase SET iItemResId = 3032 WHERE id = 1007;
UPDATE SkillBase SET iItemResId = 3021 WHERE id = 1002;
INSERT INTO PropLimit (id, chlg_limit, pvp_limit, pve_limit, pve_h_limit, pve_n_limit, gve_limit, gve_h_limit, gve_n_limit, gve_x_limit) VALUES
 (3011, 3, 3, 3, 3, 3, 3, 3, 3, 3),
 (3021, 2, 2, 2, 2, 2, 2, 2, 2, 2),
 (3032, 2, 2, 2, 2, 2, 2, 2, 2, 2);
-- Chapter 1's boss stage (1-9, the page's boss stage): Mr J (unit type 10, AIBoss_MrJ) with a rifle, ten soldiers' health.
INSERT INTO BotBase (id, iLevel, szPrefabPath, iUnitType, szDisplayName, iAttrType, iAIID, fMoveSpeed, iMainWeaponResId, fHealthFactor, fDamageFactor, fHitRateFactor, fSkillPowerFactor, fRewardScoreFactor) VALUES (105, 1, 'Boss_MrJ', 10, 'bot_105', 1, 1, 3, 101002, 10, 0.3, 1, 1, 3);
INSERT INTO Stage (id, chapter_id, no, is_elite, type, name, "desc", icon) VALUES (1090, 1, 9, 0, 1, 'stage_1_9', '', 'stage');
INSERT INTO StageLevel (id, level_id, chapter_id, stage_no, is_elite, level, series_id, scene_name, req_stage_level_id, req_lv, ep, power, gold_base, gold_hs, gold_max, score_base, time_min, time_max, times, award1, award2, award3, award4, award5, award6) VALUES
 (11090, 1090, 1, 9, 0, 1, 1, 'Level_1_9', 11020, 1, 6, 200, 200, 5, 2000, 2000, 60, 300, 10, '3011;100;2', '5001;50;2', '4001;20;2', '5001;30;1', '4001;10;1', '3102;100;1');
INSERT INTO LevelResult (id, level_id, "desc", type, param1, param2, score, exp, gold, ctype) VALUES
 (1109001, 11090, 'result_pass', 1, 0, 0, 0, 40, 100, 1),
 (1109002, 11090, 'result_headshot', 4, 2, 0, 0, 20, 100, 3),
 (1109003, 11090, 'result_time', 2, 120, 0, 0, 20, 100, 3),
 (1109004, 11090, 'result_dead', 13, 0, 0, 0, 0, 0, 2);
-- Costumes (Props type 8: sub_type 1 skin, 2 hat, 3 mask) and the store's costume goods (store_type 1, shop_type 4)
-- that FashionShowPage lists and the storage's costume tab reads (the default skin 205001).
INSERT INTO Props (id, name, type, sub_type, price, exp, icon, color, "desc", condition) VALUES
 (205001, 'skin_205001', 8, 1, 0, 0, 'skin_205001', 1, '', 0),
 (8002, 'hat_8002', 8, 2, 0, 0, 'hat_8002', 2, '', 0),
 (8101, 'mask_8101', 8, 3, 0, 0, 'mask_8101', 2, '', 0);
INSERT INTO PurchaseItem (id, store_type, shop_type, "limit", start, "end", name, "desc", icon, discount, "order", price_type, price, item1_id, item1_num, item1_rev_id) VALUES
 (401, 1, 4, 0, 0, 0, 'skin_205001', '', 'skin_205001', 1, 1, 1, 0, 205001, 1, 1011),
 (402, 1, 4, 0, 0, 0, 'hat_8001', '', 'hat_8001', 1, 2, 1, 2000, 8001, 1, 1011),
 (403, 1, 4, 0, 0, 0, 'hat_8002', '', 'hat_8002', 1, 3, 2, 50, 8002, 1, 1011),
 (404, 1, 4, 0, 0, 0, 'mask_8101', '', 'mask_8101', 1, 4, 2, 80, 8101, 1, 1011);
-- A weapon component (Props type 4, sub_type 5 and above), which the storage's fragment tab lists beside the fragments.
INSERT INTO Props (id, name, type, sub_type, price, exp, icon, color, "desc", condition) VALUES (4501, 'component_4501', 4, 5, 5, 0, 'component_4501', 2, '', 0);
-- What the component gives in the exchange (ComponentExchangePopPage lists a component's FragmentCompose rows): 10 make an AK-47.
INSERT INTO FragmentCompose (id, source_id, target_id, rev_id, count) VALUES (2, 4501, 101002, 1011, 10);
-- Where the armour upgrade material drops (EquipmentUpgradePage lists the stages): the helmet part in stage 1-1.
INSERT INTO DropGuide (id, sl1) VALUES (5001, 11010);
-- The recruit's first-week tasks (RecruitTask): day 1 asks for stages 1-1 and 1-2 (type 3: clear the stage in param1).
INSERT INTO NewbieTask (id, task1, task2, item1_id, item1_rev_id, item1_num, item2_id, item2_rev_id, item2_num) VALUES (1, 101, 102, 3011, 0, 2, 1000, 0, 500);
INSERT INTO NewbieTaskItem (id, type, "desc", param1, param2) VALUES (101, 3, 'newbie_task_101', 11010, 1), (102, 3, 'newbie_task_102', 11020, 1);
-- The store's fine weapons cards (StoreManager reads goods 10001..10004 by id; shop_type 0 is on no tab): the gold card's
-- one and ten draws, then the gem card's. The mall's daily deals (shop_type 6) and gift packs (5).
INSERT INTO PurchaseItem (id, store_type, shop_type, "limit", start, "end", name, "desc", icon, discount, "order", price_type, price, item1_id, item1_num, item1_rev_id, item2_id, item2_num, item2_rev_id) VALUES
 (10001, 1, 0, 0, 0, 0, 'weapon_101001', '', 'weapon_101001', 0, 1, 1, 1000, 101001, 1, 1011, 0, 0, 0),
 (10002, 1, 0, 0, 0, 0, 'weapon_101001', '', 'weapon_101001', 0, 2, 1, 9000, 101001, 10, 1011, 0, 0, 0),
 (10003, 1, 0, 0, 0, 0, 'weapon_101002', '', 'weapon_101002', 0, 3, 2, 100, 101002, 1, 1011, 0, 0, 0),
 (10004, 1, 0, 0, 0, 0, 'weapon_101002', '', 'weapon_101002', 0, 4, 2, 900, 101002, 10, 1011, 0, 0, 0),
 (10, 1, 6, 0, 0, 0, 'firstaid', '', 'firstaid', 0, 1, 1, 150, 3021, 2, 0, 0, 0, 0),
 (11, 1, 5, 0, 0, 0, 'gift_pack', '', 'gift_pack', 0, 1, 2, 30, 1000, 2000, 0, 3011, 3, 0);
-- The kind of the weapons and of the rifle mercenary, as the store's cells and result pages name it (Props.stname).
UPDATE Props SET stname = 'type_desc_1' WHERE id IN (101001, 101002, 2001);
-- The rifle soldier's hand grenade (skill type 1, which its tree's ThrowGrenade casts at the player's cover; 10 s cooldown):
-- an enemy's grenade does 50 plus the bot's skill power.
UPDATE BotBase SET iSkillType = 1, iSkillID = 1004, iSkillWeight = 1 WHERE id = 102;
UPDATE SkillBase SET iEnemyBaseDamage = 50, fEnemySkillFactor = 1 WHERE id = 1004;
-- The match's skills (AddPlayer's 1104 to 1106 for the items 3031, 3021, 3011): the microwave charge and trap throw as
-- the grenade does, the medkit heals as the campaign's.
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, fDuration, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor, fSkillRange, fSkillDamageRange, weaponId, skill_attribute) VALUES
 (1104, 'Skill/Grenade', 'skill_1104', 1, 10, 0, 100, 1, 50, 1, 30, 5, 0, 0),
 (1105, 'Skill/Grenade', 'skill_1105', 1, 10, 0, 100, 1, 50, 1, 30, 5, 0, 0);
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor, iEnemyBaseDamage, fEnemySkillFactor) VALUES
 (1106, 'Medkit', 'skill_1106', 1, 10, 200, 1, 100, 1, 100, 2);
-- The rev of the match's other players' weapons (LevelManager.AddClient gives them none: rev 0).
INSERT INTO PropsRev (id, star, appraise, level, widget_level) VALUES (0, 1, 1, 1, 1);
-- Co-op level 101's bot: a ranged co-op soldier (BotAgent_Range, which the host's AI moves to an attack position and the
-- session relays to the other members) with the rifle soldier's stats and gun.
-- The other co-op members' items (GVEGameRoutine.InitNetPlayerData gives them skills 1001 to 1003): 1001 throws as the
-- grenade does.
INSERT INTO SkillBase (id, szPrefab, szIconName, fInitCoolDown, fCoolDown, fDuration, iPlayerBaseDamage, fPlayerSkillFactor, iLansquenetBaseDamage, fLansquenetSkillFactor, fSkillRange, fSkillDamageRange, weaponId, skill_attribute) VALUES
 (1001, 'Skill/Grenade', 'skill_1001', 1, 10, 0, 100, 1, 50, 1, 30, 5, 0, 0);
INSERT INTO BotBase (id, iLevel, szPrefabPath, iUnitType, szDisplayName, iAttrType, iAIID, fMoveSpeed, iMainWeaponResId, fHealthFactor, fDamageFactor, fHitRateFactor, fSkillPowerFactor, fRewardScoreFactor) VALUES (501, 1, 'Soldier_Range', 1, 'bot_102', 1, 1, 3, 101002, 4, 0.2, 1, 1, 1);
COMMIT;
