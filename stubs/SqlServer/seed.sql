-- SQL Server stand-in: the rows the README's sign-in values need (LoginCommID=3, LoginCorpID=1, LoginUserCode=admin,
-- LoginOrganCode=01, department 01), inserted after schema.sql.
INSERT INTO Tb_System_Corp (CorpID, IsDelete) VALUES (1, 0);
INSERT INTO Tb_Sys_Organ (OrganCode, OrganName, IsComp, Num) VALUES ('01', 'Organ 01', 1, 1);
INSERT INTO Tb_HSPR_Community (CommID, CommName, CorpID, OrganCode, Num, IsDelete) VALUES (3, 'Community 3', 1, '01', 1, 0);
INSERT INTO Tb_Sys_Department (DepCode, DepName, SortDepCode, Sort, IsDelete) VALUES ('01', 'Department 01', '0001', 1, 0);
INSERT INTO Tb_Sys_User (UserCode, UserName, LoginCode, DepCode, IsDelete) VALUES ('admin', 'Admin', 'admin', '01', 0);
