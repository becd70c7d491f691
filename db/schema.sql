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
  sdate date,
  edate date,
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

create table pccm (
  pcno int not null,
  cmno int not null,
  primary key (pcno, cmno)
);

create table pay (
  payno bigint auto_increment primary key,
  ptype int not null,
  userno int not null,
  pstatus int not null default 0,
  rstatus int not null default 0,
  refunding int not null default 0,
  orgamt int not null default 0,
  isinmoney int not null default 0,
  payamt int not null default 0,
  isdvr int not null default 0,
  uno bigint,
  uip varchar(45)
);

create table payitem (
  pino bigint auto_increment primary key,
  payno bigint not null,
  ptype int not null default 0,
  pcno int,
  itemno int not null,
  userno int not null,
  status int not null default 0,
  ispc int not null default 0,
  pstatus int not null default 0,
  pcnt int not null default 0,
  payamt int not null default 0,
  payamtcash int not null default 0,
  payamtcard int not null default 0,
  orgamt int not null default 0,
  isjoin int not null default 0,
  uno bigint,
  uip varchar(45)
);

create table lect (
  lno bigint auto_increment primary key,
  payno bigint not null,
  cmno int not null,
  userno int not null,
  sdate date,
  edate date,
  uno bigint,
  uip varchar(45)
);

create table paydvr (
  payno bigint primary key,
  addr varchar(500),
  uno bigint,
  uip varchar(45)
);

create table pagelog (
  logno bigint auto_increment primary key,
  logsite varchar(50),
  userno bigint,
  menuno int,
  pno int,
  loginfo text,
  cdt datetime,
  cno bigint,
  udt datetime,
  uno bigint,
  uip varchar(45)
);
