CREATE TABLE Options (Name varchar(50) NOT NULL, DATA varchar(255));
CREATE TABLE ClientInfo (AppID varchar(50) NOT NULL, ClientID varchar(50) NOT NULL, ClientName varchar(100), Description varchar(255), ComputerName varchar(100), Enabled bit NOT NULL);
