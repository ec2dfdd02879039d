CREATE TABLE base_info (name TEXT PRIMARY KEY, value INTEGER NOT NULL DEFAULT 0, "desc" TEXT NOT NULL DEFAULT '');
CREATE TABLE body_info (date INTEGER PRIMARY KEY, temperature REAL NOT NULL DEFAULT 0, weight REAL NOT NULL DEFAULT 0, flowrate INTEGER NOT NULL DEFAULT 0, mood INTEGER NOT NULL DEFAULT -1);
CREATE TABLE period_info (begin_date INTEGER PRIMARY KEY, end_date INTEGER NOT NULL);
CREATE TABLE content (id INTEGER PRIMARY KEY, text TEXT NOT NULL);
CREATE TABLE shop_info (name TEXT PRIMARY KEY, value TEXT NOT NULL DEFAULT '');

-- tutorial bits: 0 agreement accepted, 1 calendar set up, 2 face camera seen; times are in seconds
INSERT INTO base_info (name, value, "desc") VALUES
	('tutorial', 0, ''),
	('name', 0, ''),
	('average_period', 2419200, ''),
	('average_duration', 604800, ''),
	('rabbit_unlock', 1, '');

INSERT INTO shop_info (name, value) VALUES ('updateData', ''), ('imgurl', ''), ('gotolink', '');

INSERT INTO content (id, text) VALUES
	(1, '结束日期不能早于开始日期'),
	(2, '请输入你的名字'),
	(3, '请输入生理周期的天数'),
	(4, '请选择上次经期的开始和结束日期'),
	(5, '跨年的经期不能超过14天'),
	(6, '经期天数需在2到9天之间'),
	(7, '新经期的开始日期离下次经期的结束日期需在2到9天之间'),
	(8, '生理周期请输入26到35天'),
	(9, '经期长度需在3到10天之间'),
	(10, '请先标记经期的开始日期'),
	(21, '恭喜你，解锁了新的兔兔特效！'),
	(100, '年'),
	(101, '月'),
	(102, '日');
