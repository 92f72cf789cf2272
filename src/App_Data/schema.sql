-- Database dbomabdo of whatslink (SQL Server). Dates are kept as the text the pages write.
CREATE TABLE [Users] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [User Name] NVARCHAR(100) NOT NULL,
    [Pass Word] NVARCHAR(100) NOT NULL,
    [Full Name] NVARCHAR(200) NULL,
    [Login Date] NVARCHAR(50) NULL,
    [Permissions] INT NOT NULL DEFAULT 0,
    [Messages sent] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Users_under] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [User Name] NVARCHAR(100) NOT NULL,
    [Pass Word] NVARCHAR(100) NOT NULL,
    [Full Name] NVARCHAR(200) NULL,
    [Pid] INT NOT NULL,
    [User Parent] NVARCHAR(100) NULL,
    [Login Date] NVARCHAR(50) NULL,
    [Messages sent] INT NOT NULL DEFAULT 0
);

CREATE TABLE [clients] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(200) NOT NULL,
    [Total Messages sent] INT NOT NULL DEFAULT 0
);

CREATE TABLE [PhonesMs] (
    [int] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Phones] NVARCHAR(50) NOT NULL,
    [Name] NVARCHAR(200) NULL,
    [Client ID] INT NULL,
    [User ID] INT NULL,
    [User under id] INT NULL,
    [Sent Time] NVARCHAR(50) NULL,
    [Sent] BIT NOT NULL DEFAULT 0,
    [Message] NVARCHAR(MAX) NULL,
    [Campaign ID] INT NOT NULL,
    [Bind] BIT NOT NULL DEFAULT 0,
    [Exist] BIT NOT NULL DEFAULT 0,
    [Picture] NVARCHAR(500) NULL,
    [Video] NVARCHAR(500) NULL,
    [File] NVARCHAR(500) NULL
);

CREATE TABLE [tb_temb] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [User id] INT NOT NULL,
    [User name] NVARCHAR(100) NULL,
    [Campaign ID] INT NOT NULL,
    [Campaign Name] NVARCHAR(200) NULL,
    [Client ID] INT NULL
);

CREATE TABLE [tb_tembu] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [User id] INT NOT NULL,
    [User name] NVARCHAR(100) NULL,
    [From] INT NULL,
    [To] INT NULL
);

CREATE TABLE [tb_files] (
    [id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Picture] NVARCHAR(500) NULL,
    [Video] NVARCHAR(500) NULL,
    [File] NVARCHAR(500) NULL
);

CREATE TABLE [UploadedFile] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [File Name] NVARCHAR(260) NOT NULL,
    [Uploaded date] NVARCHAR(50) NULL,
    [File Size] NVARCHAR(50) NULL
);

CREATE TABLE [Reports] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Report Name] NVARCHAR(260) NOT NULL,
    [Report date] NVARCHAR(50) NULL,
    [Size] NVARCHAR(50) NULL,
    [RecordCount] INT NULL
);

CREATE TABLE [DataSent] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FileName] NVARCHAR(260) NOT NULL,
    [FileDate] NVARCHAR(50) NULL,
    [Size] NVARCHAR(50) NULL
);

CREATE TABLE [DataNotSent] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FileName] NVARCHAR(260) NOT NULL,
    [FileDate] NVARCHAR(50) NULL,
    [Size] NVARCHAR(50) NULL
);

-- The first admin, so that someone can sign in.
INSERT INTO [Users] ([User Name], [Pass Word], [Full Name], [Login Date], [Permissions], [Messages sent])
VALUES (N'admin', N'admin', N'Administrator', N'1-1-2000', 1, 0);
