-- Tables of the mapped statements in src/Maps and of CommonDao.Log, for MariaDB.
create table file (
  fileno bigint auto_increment primary key,
  fgno bigint not null,
  fname varchar(200) not null
);

create table syserror (
  errno bigint auto_increment primary key,
  err text,
  userno bigint,
  cdt datetime not null default current_timestamp
);

create table users (
  userno int auto_increment primary key,
  isjoin int not null default 0
);

create table cm (
  cmno int auto_increment primary key,
  tmno int,
  cname varchar(200),
  ismaster int not null default 0,
  fgnocm bigint,
  infee int not null default 0,
  outfee int not null default 0,
  uno bigint,
  uip varchar(45)
);

create table cmsd (
  sdno int auto_increment primary key,
  cmno int not null,
  fgno bigint,
  orgsdno int,
  uno bigint,
  uip varchar(45)
);

create table cminning (
  cmino bigint auto_increment primary key,
  cmno int not null,
  fgno bigint,
  orgcmino bigint,
  uno bigint,
  uip varchar(45)
);

create table cmex (
  exno bigint auto_increment primary key,
  cmno int,
  eqtype int not null default 0,
  exname varchar(200),
  uno bigint,
  uip varchar(45)
);

create table cmexq (
  eqno bigint auto_increment primary key,
  exno bigint not null,
  qno bigint not null,
  score int not null default 0,
  uno bigint,
  uip varchar(45)
);

create table cmexlayer (
  elno bigint auto_increment primary key,
  exno bigint not null,
  lname varchar(200),
  uno bigint,
  uip varchar(45)
);

create table question (
  qno bigint auto_increment primary key,
  atype int not null default 0,
  qtext text,
  uno bigint,
  uip varchar(45)
);

create table questionitem (
  qino bigint auto_increment primary key,
  qno bigint not null,
  qitext text,
  isright int not null default 0,
  fgno bigint,
  uno bigint,
  uip varchar(45)
);

create table ct (
  ctno bigint auto_increment primary key,
  title varchar(200),
  uno bigint,
  uip varchar(45)
);

create table ctpage (
  cpno bigint auto_increment primary key,
  ctno bigint not null,
  url varchar(500),
  uno bigint,
  uip varchar(45)
);
