-- The player database, attached as "player": the player_* tables (Constant.tbl_*, PlayerDBTableNames),
-- user and id_generator, keyed as DataStore's sync replaces and deletes them (PlayerTableSchame).
-- The program makes player.db from this file, encrypted with CommonConstants.PASSWORD, the first time
-- it opens the databases and finds no file. It holds one player (id 39, the id UpdatePtimeService uses).
BEGIN;
CREATE TABLE user (id INTEGER PRIMARY KEY, icon TEXT DEFAULT '', tz INTEGER DEFAULT 0);
CREATE TABLE player (id INTEGER PRIMARY KEY, uid INTEGER DEFAULT 0, gid INTEGER DEFAULT 0, ot INTEGER DEFAULT 0, name TEXT DEFAULT '', skin INTEGER DEFAULT 0, hat INTEGER DEFAULT 0, mask INTEGER DEFAULT 0, level INTEGER DEFAULT 1, exp INTEGER DEFAULT 0, ep INTEGER DEFAULT 0, ep_update INTEGER DEFAULT 0, vip INTEGER DEFAULT 0, diamond_acc INTEGER DEFAULT 0, create_time INTEGER DEFAULT 0, status INTEGER DEFAULT 0, token TEXT DEFAULT '', blocked INTEGER DEFAULT 0, last_login INTEGER DEFAULT 0);
CREATE TABLE player_money (player_id INTEGER PRIMARY KEY, gold INTEGER DEFAULT 0, diamond INTEGER DEFAULT 0, pvp_gold INTEGER DEFAULT 0, clg_gold INTEGER DEFAULT 0);
CREATE TABLE player_force (player_id INTEGER PRIMARY KEY, "primary" INTEGER DEFAULT 0, secondary INTEGER DEFAULT 0, lv_helmet INTEGER DEFAULT 1, lv_vest INTEGER DEFAULT 1, lv_uniform INTEGER DEFAULT 1, lv_boot INTEGER DEFAULT 1, lv_glove INTEGER DEFAULT 1);
CREATE TABLE player_lansq_force (player_lansq_id INTEGER PRIMARY KEY, player_id INTEGER DEFAULT 0, "primary" INTEGER DEFAULT 0, secondary INTEGER DEFAULT 0, lv_helmet INTEGER DEFAULT 1, lv_vest INTEGER DEFAULT 1, lv_uniform INTEGER DEFAULT 1, lv_boot INTEGER DEFAULT 1, lv_glove INTEGER DEFAULT 1);
CREATE TABLE player_lansq (id INTEGER PRIMARY KEY, player_id INTEGER DEFAULT 0, lansq_id INTEGER DEFAULT 0, level INTEGER DEFAULT 1, exp INTEGER DEFAULT 0, star INTEGER DEFAULT 1, locked INTEGER DEFAULT 0, rev_id INTEGER DEFAULT 0);
CREATE TABLE player_team (player_id INTEGER PRIMARY KEY, slot1 INTEGER DEFAULT 0, slot2 INTEGER DEFAULT 0, slot3 INTEGER DEFAULT 0, slot4 INTEGER DEFAULT 0, slot5 INTEGER DEFAULT 0, slot6 INTEGER DEFAULT 0, slot7 INTEGER DEFAULT 0, slot8 INTEGER DEFAULT 0, slot9 INTEGER DEFAULT 0);
CREATE TABLE player_weapon (id INTEGER PRIMARY KEY, player_id INTEGER DEFAULT 0, weapon_id INTEGER DEFAULT 0, star INTEGER DEFAULT 1, level INTEGER DEFAULT 1, exp INTEGER DEFAULT 0, star_exp INTEGER DEFAULT 0, appraise INTEGER DEFAULT 1, lv_crit INTEGER DEFAULT 1, lv_rof INTEGER DEFAULT 1, lv_ammo INTEGER DEFAULT 1, lv_precise INTEGER DEFAULT 1, lv_penetrate INTEGER DEFAULT 1, lv_recoil INTEGER DEFAULT 1, rev_id INTEGER DEFAULT 0, create_time INTEGER DEFAULT 0, locked INTEGER DEFAULT 0, equiped INTEGER DEFAULT 0, expire INTEGER DEFAULT 0);
CREATE TABLE player_skill (id INTEGER PRIMARY KEY, player_id INTEGER DEFAULT 0, skill_id INTEGER DEFAULT 0, star INTEGER DEFAULT 1, level INTEGER DEFAULT 1, exp INTEGER DEFAULT 0, star_exp INTEGER DEFAULT 0, appraise INTEGER DEFAULT 1, lv_crit INTEGER DEFAULT 1, lv_rof INTEGER DEFAULT 1, lv_ammo INTEGER DEFAULT 1, lv_precise INTEGER DEFAULT 1, lv_penetrate INTEGER DEFAULT 1, lv_recoil INTEGER DEFAULT 1, rev_id INTEGER DEFAULT 0, create_time INTEGER DEFAULT 0, locked INTEGER DEFAULT 0, equiped INTEGER DEFAULT 0, expire INTEGER DEFAULT 0);
CREATE TABLE player_consumable (player_id INTEGER, prop_id INTEGER, count INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_material (player_id INTEGER, prop_id INTEGER, count INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_fragment (player_id INTEGER, prop_id INTEGER, count INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_decoration (player_id INTEGER, prop_id INTEGER, count INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_avatar (player_id INTEGER, prop_id INTEGER, count INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_achivement (player_id INTEGER, achive_id INTEGER, status INTEGER DEFAULT 1, param1 INTEGER DEFAULT 0, param2 INTEGER DEFAULT 0, param3 INTEGER DEFAULT 0, PRIMARY KEY (player_id, achive_id));
CREATE TABLE player_challenge (player_id INTEGER PRIMARY KEY, lastest_index INTEGER DEFAULT 0, lastest_score INTEGER DEFAULT 0, max_score INTEGER DEFAULT 0, update_time INTEGER DEFAULT 0, day INTEGER DEFAULT 0, gold INTEGER DEFAULT 0, clg_gold INTEGER DEFAULT 0, max_index INTEGER DEFAULT 0, week INTEGER DEFAULT 0, week_index INTEGER DEFAULT 0, week_score INTEGER DEFAULT 0);
CREATE TABLE player_module_status (player_id INTEGER, type INTEGER, int1 INTEGER DEFAULT 0, int2 INTEGER DEFAULT 0, int3 INTEGER DEFAULT 0, int4 INTEGER DEFAULT 0, int5 INTEGER DEFAULT 0, int6 INTEGER DEFAULT 0, PRIMARY KEY (player_id, type));
CREATE TABLE player_stage_level (player_id INTEGER, stage_level_id INTEGER, status INTEGER DEFAULT 0, stars TEXT DEFAULT '', times INTEGER DEFAULT 0, score INTEGER DEFAULT 0, day INTEGER DEFAULT 0, reset INTEGER DEFAULT 0, sc INTEGER DEFAULT 0, PRIMARY KEY (player_id, stage_level_id));
CREATE TABLE player_puchase_limit_record (player_id INTEGER, prop_id INTEGER, total_num INTEGER DEFAULT 0, buy_time INTEGER DEFAULT 0, PRIMARY KEY (player_id, prop_id));
CREATE TABLE player_pvp_rank (player_id INTEGER PRIMARY KEY, pvp_xp INTEGER DEFAULT 0, pvp_rank INTEGER DEFAULT 0, rank_xp INTEGER DEFAULT 0, rank_level INTEGER DEFAULT 0, today_rank_xp INTEGER DEFAULT 0, today_pvp_xp INTEGER DEFAULT 0, today_gold_match_count INTEGER DEFAULT 0, won_count INTEGER DEFAULT 0, kills INTEGER DEFAULT 0, death INTEGER DEFAULT 0, last20 TEXT DEFAULT '');
CREATE TABLE player_daily_stats (player_id INTEGER PRIMARY KEY, ggacha_time INTEGER DEFAULT 0, ggacha_count INTEGER DEFAULT 0, dgacha_time INTEGER DEFAULT 0, dgacha_count INTEGER DEFAULT 0, bc INTEGER DEFAULT 0, ep_bought INTEGER DEFAULT 0, day INTEGER DEFAULT 0);
CREATE TABLE player_daily_task (player_id INTEGER, task_id INTEGER, series INTEGER DEFAULT 0, status INTEGER DEFAULT 1, param1 INTEGER DEFAULT 0, param2 INTEGER DEFAULT 0, param3 INTEGER DEFAULT 0, PRIMARY KEY (player_id, task_id));
CREATE TABLE player_main_task (player_id INTEGER, task_id INTEGER, series INTEGER DEFAULT 0, status INTEGER DEFAULT 1, param1 INTEGER DEFAULT 0, param2 INTEGER DEFAULT 0, param3 INTEGER DEFAULT 0, PRIMARY KEY (player_id, task_id));
CREATE TABLE player_newbie_task_item (player_id INTEGER, task_id INTEGER, item_id INTEGER, status INTEGER DEFAULT 0, param2 INTEGER DEFAULT 0, PRIMARY KEY (player_id, item_id));
CREATE TABLE player_friend (player_id INTEGER, friend_id INTEGER, type INTEGER DEFAULT 0, ep_time INTEGER DEFAULT 0, invite_count INTEGER DEFAULT 0, invite_time INTEGER DEFAULT 0, PRIMARY KEY (player_id, friend_id));
CREATE TABLE player_event_item (player_id INTEGER, item_id INTEGER, status INTEGER DEFAULT 0, PRIMARY KEY (player_id, item_id));
CREATE TABLE player_gve_stage (player_id INTEGER, stage_id INTEGER, status INTEGER DEFAULT 0, PRIMARY KEY (player_id, stage_id));
CREATE TABLE player_settings (player_id INTEGER, type INTEGER, value INTEGER DEFAULT 0, PRIMARY KEY (player_id, type));
CREATE TABLE player_signed (player_id INTEGER, month INTEGER, days INTEGER DEFAULT 0, sign_day INTEGER DEFAULT 0, PRIMARY KEY (player_id, month));
CREATE TABLE id_generator (id INTEGER);

-- One player: money, a weapon (row 1) and a skill (row 2) in hand, a mercenary (row 115, the one the tutorial boss Balu's
-- death keeps) in the team's first slot (new items take ids after it), a few items.
INSERT INTO user (id, icon, tz) VALUES (1, '', 0);
INSERT INTO player (id, uid, gid, name, skin, level, ep) VALUES (39, 1, 1, 'Player', 205001, 5, 30);
INSERT INTO player_money (player_id, gold, diamond) VALUES (39, 50000, 500);
INSERT INTO player_force (player_id, "primary", secondary) VALUES (39, 1, 2);
INSERT INTO player_team (player_id, slot1) VALUES (39, 115);
INSERT INTO player_pvp_rank (player_id) VALUES (39);
INSERT INTO player_daily_stats (player_id) VALUES (39);
INSERT INTO player_challenge (player_id) VALUES (39);
INSERT INTO player_weapon (id, player_id, weapon_id, rev_id, equiped) VALUES (1, 39, 101001, 1011, 1);
INSERT INTO player_skill (id, player_id, skill_id, rev_id, equiped) VALUES (2, 39, 1201, 1011, 1);
INSERT INTO player_lansq (id, player_id, lansq_id, rev_id) VALUES (115, 39, 2001, 1011);
INSERT INTO player_lansq_force (player_lansq_id, player_id) VALUES (115, 39);
INSERT INTO player_consumable (player_id, prop_id, count) VALUES (39, 3011, 5), (39, 3021, 3), (39, 3032, 3), (39, 3101, 10), (39, 3102, 10), (39, 3301, 2);
INSERT INTO player_material (player_id, prop_id, count) VALUES (39, 5001, 20);
INSERT INTO player_decoration (player_id, prop_id, count) VALUES (39, 8001, 1);
INSERT INTO player_module_status (player_id, type) VALUES (39, 1), (39, 2), (39, 6);
INSERT INTO player_stage_level (player_id, stage_level_id, status) VALUES (39, 11010, 0);
INSERT INTO player_achivement (player_id, achive_id, status) VALUES (39, 1, 1), (39, 3, 1), (39, 4, 1);
INSERT INTO player_daily_task (player_id, task_id, series, status, param1) VALUES (39, 1, 1, 1, 0), (39, 2, 1, 3, 0);
INSERT INTO player_main_task (player_id, task_id, series, status, param1) VALUES (39, 1001, 0, 2, 1);
INSERT INTO id_generator (id) VALUES (115);
INSERT INTO player_newbie_task_item (player_id, task_id, item_id, status, param2) VALUES (39, 1, 101, 0, 0), (39, 1, 102, 0, 0);
INSERT INTO player_event_item (player_id, item_id, status) VALUES (39, 1, 1), (39, 2, 1);
-- The mercenary carries a rifle and a sub-weapon of its own (a player_weapon and a player_skill equiped by its id; weapons and
-- skills share one id space): a battle with it in a slot arms it with them.
INSERT INTO player_weapon (id, player_id, weapon_id, rev_id, equiped) VALUES (4, 39, 101001, 1011, 115);
INSERT INTO player_skill (id, player_id, skill_id, rev_id, equiped) VALUES (5, 39, 1201, 1011, 115);
UPDATE player_lansq_force SET "primary" = 4, secondary = 5 WHERE player_lansq_id = 115;
-- A spare rifle in the bag (not equipped): the weapon picker lists it, and the hub's weapon tutorial after stage 1-2
-- (TutorialWeaponSelect) has the player pick and equip it.
INSERT INTO player_weapon (id, player_id, weapon_id, rev_id, equiped) VALUES (6, 39, 101002, 1011, 0);
-- The weapon upgrade tutorial that follows (TutorialUpgradeWeapon): one auto-fill of weapon cards takes the rifle to its
-- star's top level (10, 4500 exp: 45 cards), and its star-up takes two more rifles of the same kind.
UPDATE player_consumable SET count = 60 WHERE player_id = 39 AND prop_id = 3101;
INSERT INTO player_weapon (id, player_id, weapon_id, rev_id, equiped) VALUES (7, 39, 101002, 1011, 0), (8, 39, 101002, 1011, 0);
COMMIT;
